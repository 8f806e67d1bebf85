using System.Linq;
using RC;
using RC.DataItem;
using RC.UI;
using UnityEngine;
using Xunit;
using static Host.Program;

namespace Tests {
    // Job 17: the rover builder: place, turn and take off parts on the 5x10 grid, clear it, the mass bar,
    // the saved grid built as the rover, garage slots.
    public class BuilderTests : RaceTest {
        RoverDataModel model;

        void OpenBuilder() {
            StartGame(12);
            CloseTutorials();
            Command("tap BtnPause"); Command("tap btnRestart"); Command("wait 2");
            CloseTutorials();
            model = Find<RoverDataModel>();
        }

        // drags a part from its button onto cell (i, j)
        static void Place(CoreDataShop.PartType type, int i, int j) { Command("drag BtnPart_" + type + "/uiItemPart BtnPartSlot_" + i + "_" + j); }

        [Fact]
        public void PlaceTurnRemoveAndBuildTheRover() {
            OpenBuilder();
            var mass = Find<GameModeManager>().RoverMassIndicator;
            float empty = mass.CurrentValue;
            Place(CoreDataShop.PartType.wheel_base, 0, 4);
            Place(CoreDataShop.PartType.battery_base, 1, 3);
            Place(CoreDataShop.PartType.box_base, 2, 2);
            Assert.Equal(CoreDataShop.PartType.wheel_base, model.GetPartSlot(0, 4).CurrentPartType);
            Assert.True(mass.CurrentValue > empty);
            // a tap turns a placed part a quarter turn; a drag moves it, and off the grid takes it back
            Command("tap BtnPartSlot_2_2/uiItemSlot");
            Assert.Equal(90f, model.GetPartSlot(2, 2).GetRotatePosition);
            Command("drag BtnPartSlot_1_3/uiItemSlot BtnPartSlot_1_6");
            Assert.Equal(CoreDataShop.PartType.battery_base, model.GetPartSlot(1, 6).CurrentPartType);
            Command("drag BtnPartSlot_2_2/uiItemSlot BtnPart_box_base/uiItemPart");
            Assert.Equal(CoreDataShop.PartType.None, model.GetPartSlot(2, 2).CurrentPartType);
            Assert.Equal(1, EngineHost.Find("BtnPart_box_base").GetComponent<BtnPart>().countOfParts);
            // the saved grid is what the race builds
            Assert.Equal(CoreDataShop.PartType.battery_base, CoreData.CarConstructor.ConstructionZone[1, 6].ObjectType);
            Command("tap BtnPlay"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(1, RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.wheel_base));
            Assert.Equal(1, RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_base));
            Assert.Equal(0, RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.box_base));
            Assert.True(CoreData.CurrentLevel.energy > 0);
            // held forward, the wheel's motor spends the battery faster than the idle rover
            float e0 = CoreData.CurrentLevel.energy; Command("wait 2");
            float e1 = CoreData.CurrentLevel.energy; Command("hold btnForward 2");
            Assert.True(e1 - CoreData.CurrentLevel.energy > 2 * (e0 - e1));
            Assert.Empty(Errors);
        }

        [Fact]
        public void ClearEmptiesTheGrid() {
            OpenBuilder();
            Place(CoreDataShop.PartType.wheel_base, 0, 4);
            Command("tap BtnClear"); Command("tap btnYes");
            Assert.Equal(CoreDataShop.PartType.None, model.GetPartSlot(0, 4).CurrentPartType);
            Assert.Equal(CoreDataShop.PartType.None, CoreData.CarConstructor.ConstructionZone[0, 4].ObjectType);
            Assert.Empty(Errors);
        }

        // the coin shop opens from the builder with its packs
        [Fact]
        public void CoinShopOpensFromTheBuilder() {
            OpenBuilder();
            Command("tap btnGetCoins"); Command("wait 1");
            Assert.Contains("Ad-free with every purchase", Screen());
            Assert.Empty(Errors);
        }

        // a slot is bought at its price after the yes/no box (with too few coins the message shows instead); loading it rebuilds the builder
        [Fact]
        public void GarageSlotIsPaidAtItsPrice() {
            OpenBuilder();
            Place(CoreDataShop.PartType.wheel_base, 0, 4);
            Command("tap BtnGarage"); Command("wait 1");
            Command("tap slot1/btnSave"); Command("tap btnYes");
            Assert.True(Open("splashMessageBox"));
            Assert.Equal(0, PlayerPrefs.GetInt("GarageSlotState1"));
            Command("key Escape");
            RC.Currency.CurrencyManager.GetCurrency(RC.Currency.CurrencyType.COINS).SetBalance(2000);
            Command("tap slot1/btnSave"); Assert.Contains("Price: 1 500", Screen()); Command("tap btnYes");
            Assert.Equal(500, Coins);
            Assert.Equal(1, PlayerPrefs.GetInt("GarageSlotState1"));
            Assert.True(PlayerPrefs.HasKey("GarageSlotRover1"));
            // saving into the bought slot and loading charge nothing and name no price
            Command("tap slot1/btnSave"); Assert.DoesNotContain("Price", Screen()); Command("tap btnYes");
            Assert.Equal(500, Coins);
            // cleared, then loaded from the slot: the Game scene reloads and the builder is rebuilt from it
            Command("key Escape"); Command("tap BtnClear"); Command("tap btnYes");
            Command("tap BtnGarage"); Command("wait 1"); Command("tap slot1/btnLoad"); Assert.DoesNotContain("Price", Screen()); Command("tap btnYes"); Command("wait 3");
            Assert.Equal(CoreDataShop.PartType.wheel_base, Find<RoverDataModel>().GetPartSlot(0, 4).CurrentPartType);
            Assert.False(SceneSwitcher.CrossFadeActive);
            Assert.Empty(Errors);
        }
    }
}
