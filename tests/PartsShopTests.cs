using System.Linq;
using RC;
using RC.RoverPart;
using RC.UI;
using Xunit;

namespace Tests {
    public class PartsShopTests : MenuTest {

        // Job 16: from the builder, the category shop opens the parts and outfit shops: too few coins (message), buy with
        // coins, buy and equip an outfit, upgrade a part from the builder's palette.
        [Fact]
        public void CategoryShopPartsAndOutfits() {
            StartMenu();
            Do("key Escape", "tap Planets", "wait 1", "tap Earth", "wait 2", "tap btnShop", "wait 1");
            Assert.Equal("SplashCategoryShop", Top);
            Category(PlaneGetEquipment.PlaneCategory.wheels);
            Assert.Equal("SplashPartsShop", Top);
            int owned = GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_roller);
            Coins = 100;
            TapIn(Active<PlaneGetEquipment>(c => c.partType == CoreDataShop.PartType.wheel_roller), "button");
            Assert.Equal("MessageBox", Top);
            Do("key Escape");
            Coins = 1000;
            TapIn(Active<PlaneGetEquipment>(c => c.partType == CoreDataShop.PartType.wheel_roller), "button");
            Assert.Equal(750, Coins);
            Assert.Equal(owned + 1, GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_roller));
            TapIn(Active<PlaneGetEquipment>(c => c.partType == CoreDataShop.PartType.wheel_roller), "btnViewInfo");   // the info side: the part's properties
            Assert.Equal(30, Durability(Active<PlaneGetEquipment>(c => c.partType == CoreDataShop.PartType.wheel_roller)));
            Do("key Escape");
            Category(PlaneGetEquipment.PlaneCategory.clothes);
            Assert.Equal("SplashEquipmentShop", Top);
            Coins = 1500;
            TapIn(Active<PlaneGetEquipment>(c => c.equipmentID == 121), "button");
            Assert.Contains(121, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Equal(500, Coins);
            Assert.Equal(121, CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.helmet]);   // worn at once
            TapIn(Active<PlaneGetEquipment>(c => c.equipmentID == 120), "button");                          // an owned one: equip
            Assert.Equal(120, CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.helmet]);
            CloseSplashes();
            Assert.Equal(owned + 1, Active<BtnPart>(b => b.CurrentPartType == CoreDataShop.PartType.wheel_roller).countOfParts);   // the builder counts the bought part
            Assert.Equal(0, GamePartData.GetPartLevel(CoreDataShop.PartType.wheel_roller));
            Coins = 5000;
            TapIn(Active<BtnPart>(b => b.CurrentPartType == CoreDataShop.PartType.wheel_roller));   // the builder's palette: upgrade menu
            Assert.Equal(30, Durability(Active<UpgradeMenuSplash>(u => true)));
            Assert.Contains("[upgradeMesh] +2", Screen);
            Do("tap btnUpgrade");
            Assert.Equal(1, GamePartData.GetPartLevel(CoreDataShop.PartType.wheel_roller));
            Assert.Equal(32, Durability(Active<UpgradeMenuSplash>(u => true)));   // the value shown has risen
            Assert.True(Coins < 5000);
            Do("tap BtnPartSlot_0_0/uiItemSlot");   // a tap outside the upgrade menu closes it
            Assert.Null(Active<UpgradeMenuSplash>(u => true));
            Assert.Empty(Errors);
        }

        // the first property row's value (a wheel's durability), on a card's info side or in the upgrade menu
        static int Durability(UnityEngine.Component c) { return int.Parse(c.GetComponentsInChildren<tk2dTextMesh>().First(m => m.name == "valueMesh").text); }

        static void Category(PlaneGetEquipment.PlaneCategory category) { TapIn(Active<PlaneShopCategory>(p => p.category == category)); }
    }
}
