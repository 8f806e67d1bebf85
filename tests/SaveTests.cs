/*
 * Checks that saved progress survives a simulated process restart, and that protected PlayerPrefs
 * values changed without a matching hash are reset on load. Each value is saved through
 * CoreDataSaver, CoreDataShop or CurrencyManager. FreshProcess.Restart then drops the in-memory
 * state, and Load reads the assets and the saved data again before the values are compared.
 * ProtectionGate calls CoreDataProtection.CheckData directly, varying the ExtVer and GameName
 * prefs and whether a hash was written.
 */
using System.Linq;
using RC;
using RC.Currency;
using RC.DataItem;
using RC.RoverPart;
using UnityEngine;
using Xunit;
using Part = RC.CoreDataShop.PartType;

namespace Tests {
    public class SaveTests : FreshGameTest {
        /// <summary>
        /// The asset content is loaded first and the saved data second, and each test does this
        /// both before and after a restart.
        /// </summary>
        static void Load() {
            CoreDataLoader.LoadContentFromAsset();
            CoreDataLoader.LoadAllData();
        }

        [Fact]
        public void ProgressSurvivesARestart() {
            Load();
            // a level finished in a race (saved as the current level) and a planet bought (saved by id)
            CoreData.CurrentLevel = new RC.Level.LevelParam { levelID = 3, purchased = true, recordMileage = 512.5f, missionWasComplete = true };
            // The current level is saved under its levelID, so it comes back as AllLevel[3].
            CoreDataSaver.SaveCurrentLevel();
            CoreData.AllLevel[5] = new LevelData(5, true);
            CoreDataSaver.SaveLevelByID(5);
            GamePartData.AddNewPart(Part.wheel_base);
            GamePartData.UpgradePart(Part.wheel_base);
            // Adding and upgrading a part are not enough on their own: SaveProperty writes the
            // part's count and level so they can be read back.
            CoreDataSaver.SaveProperty(Part.wheel_base);
            CoreDataShop.PurchaseEquipment(121);
            // The helmet is bought before it is activated as the active pack.
            CoreDataShop.ActivateEquipmentPack(CoreDataShop.EquipmentPackType.helmet, 121);
            CurrencyManager.SetMoney(1234, CurrencyType.COINS);
            TrophyData trophy = CoreDataShop.AllTrophies[560];
            trophy.SetState(TrophyData.TrophyState.COMPLETE);
            CoreDataSaver.SetTrophyData(trophy);
            CoreData.MainData.TotalRaceCount = 7;
            CoreData.CarConstructor.ConstructionZone[2, 4] = new CoreData.CarConstructor.PartShortInfo(Part.wheel_base, 90);
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = false;
            CoreDataSaver.SaveConstructionZone();

            // Everything asserted after this point must come from saved data, because the
            // in-memory state is gone.
            FreshProcess.Restart();
            Load();
            // The reloaded trophy object is fetched again and its saved state is read back
            // explicitly before the check.
            trophy = CoreDataShop.AllTrophies[560];
            trophy.LoadTrophyData();

            Assert.Equal(512.5f, CoreData.AllLevel[3].RecordMileage);
            Assert.True(CoreData.AllLevel[3].WasComplete);
            Assert.True(CoreData.AllLevel[5].Purchased);
            Assert.Equal(3, GamePartData.UserParts[Part.wheel_base]);
            Assert.Equal(1, GamePartData.PartsLevels[Part.wheel_base]);
            Assert.Contains(121, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Equal(121, CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.helmet]);
            Assert.Equal(1234, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Assert.Equal(TrophyData.TrophyState.COMPLETE, trophy.State);
            Assert.Equal(7, CoreData.MainData.TotalRaceCount);
            Assert.Equal(Part.wheel_base, CoreData.CarConstructor.ConstructionZone[2, 4].ObjectType);
            Assert.Equal(90f, CoreData.CarConstructor.ConstructionZone[2, 4].RotatePosition);
        }

        [Fact]
        public void AProtectedValueChangedBehindTheGamesBackIsReset() {
            Load();
            // SetMoney stores 300 coins together with their hash, so overwriting only the value
            // afterwards leaves a stale hash.
            CurrencyManager.SetMoney(300, CurrencyType.COINS);
            // edited outside the game: the part count without its companion hash, the coins with a stale one
            PlayerPrefs.SetInt("Part_" + (int)Part.jet, 9);
            PlayerPrefs.SetInt("Currency_COINS", 99999);
            FreshProcess.Restart();
            Load();
            // A failed check sets the value to zero. The jet count reads 0 and its key is deleted,
            // and the coins fall to 0 rather than back to 300.
            Assert.Equal(0, GamePartData.UserParts[Part.jet]);
            Assert.False(PlayerPrefs.HasKey("Part_" + (int)Part.jet));
            Assert.Equal(0, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
        }

        // protection is off only for an ExtVer outside 120200..122000 with no game name stored; any check
        // turns it on for the next ones
        [Theory]
        [InlineData(0, "", false, true)]
        [InlineData(121000, "", false, false)]
        [InlineData(0, "RoverCraft", false, false)]
        [InlineData(121000, "RoverCraft", false, false)]
        [InlineData(121000, "RoverCraft", true, true)]
        public void ProtectionGate(int extVer, string gameName, bool hashed, bool passes) {
            // For example, ExtVer 0 with no name needs no hash and passes. ExtVer 121000 with no
            // name switches protection on, so the check fails unless a hash was written.
            PlayerPrefs.SetInt("ExtVer", extVer);
            PlayerPrefs.SetString("GameName", gameName);
            PlayerPrefs.SetInt("Part_25", 3);
            if (hashed) CoreDataProtection.WriteCheckData("Part_25", "3");
            Assert.Equal(passes, CoreDataProtection.CheckData("Part_25", "3"));
            // Part_33 has no hash, and the first check has already switched protection on, so this
            // check fails even in the case that passed.
            PlayerPrefs.SetInt("Part_33", 1);
            Assert.False(CoreDataProtection.CheckData("Part_33", "1"));
        }
    }
}
