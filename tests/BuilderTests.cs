using System.Linq;
using System.Reflection;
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
        BuildAreaUIView view;
        RoverDataModel model;

        void OpenBuilder() {
            StartGame(12);
            CloseTutorials();
            Command("tap BtnPause"); Command("tap btnRestart"); Command("wait 2");
            CloseTutorials();
            view = Find<BuildAreaUIView>();
            model = Find<RoverDataModel>();
        }

        // drags a part from its button (or from a cell) and lets it go over cell (i, j) (off the grid when i < 0)
        void Drop(int i, int j) {
            var origin = ((Transform)typeof(BuildAreaUIView).GetField("slotsContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).position;
            typeof(BuildAreaUIView).GetMethod("drop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { origin + new Vector3(j * 1.28f, i * 1.28f, 0) });
            EngineHost.Frame();
        }
        void Place(CoreDataShop.PartType type, int i, int j) {
            var button = EngineHost.Find("BtnPart_" + type).GetComponent<BtnPart>();
            button.isDown(button);
            Drop(i, j);
        }
        BtnPartSlot Cell(int i, int j) { return EngineHost.Find("BtnPartSlot_" + i + "_" + j).GetComponent<BtnPartSlot>(); }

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
            // a tap turns a placed part a quarter turn; a drag off the grid takes it back
            Cell(2, 2).isClick(Cell(2, 2));
            Assert.Equal(90f, model.GetPartSlot(2, 2).GetRotatePosition);
            Cell(2, 2).isDown(Cell(2, 2));
            Drop(-3, 0);
            Assert.Equal(CoreDataShop.PartType.None, model.GetPartSlot(2, 2).CurrentPartType);
            // the saved grid is what the race builds
            Assert.Equal(CoreDataShop.PartType.battery_base, CoreData.CarConstructor.ConstructionZone[1, 3].ObjectType);
            Command("tap BtnPlay"); Command("wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(1, RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.wheel_base));
            Assert.Equal(1, RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_base));
            Assert.Equal(0, RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.box_base));
            Assert.True(CoreData.CurrentLevel.energy > 0);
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

        // a slot is bought at its price after the yes/no box; with too few coins the message shows instead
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
            Command("tap slot1/btnSave"); Command("tap btnYes");
            Assert.Equal(500, Coins);
            Assert.Equal(1, PlayerPrefs.GetInt("GarageSlotState1"));
            Assert.True(PlayerPrefs.HasKey("GarageSlotRover1"));
            Assert.Empty(Errors);
        }
    }
}
