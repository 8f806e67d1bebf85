using System;
using System.Linq;
using System.Text.RegularExpressions;
using RC;
using RC.Currency;
using RC.RoverPart;
using RC.MiniGame;
using UnityEngine;
using Xunit;

namespace Tests {
    // Job 11: the roulette page: a pull spins to a weighted sector and its prize is granted; an unclaimed prize is
    // kept and granted on the next visit; free spins come on the spin timer; buying spins answers unpaid.
    public class RouletteTests : MenuTest {
        readonly float[] probabilities = (float[])Sectors.SectorProbabilities.Clone();
        readonly System.Collections.Generic.List<DateTime> slots = TimerPresets.SpinsTimes;
        public override void Dispose() { Sectors.SectorProbabilities = probabilities; TimerPresets.SpinsTimes = slots; base.Dispose(); }

        // only sector n (1-based, a Coins sector worth 100 on the host's wheel) can come up
        static void Only(int n) {
            Sectors.SectorProbabilities = new float[Sectors.NUMBER_OF_SECTORS];
            Sectors.SectorProbabilities[n - 1] = 1f;
        }

        void OpenRoulette(int spins, int sector = 2) {
            StartMenu(() => { Only(sector); PlayerPrefs.SetInt("WereGivenSpin", 1); });
            CloseSplashes();
            CoreData.SpinsAvailable = spins;
            Do("tap Minigames", "wait 1");
        }

        [Fact]
        public void PullSpinsToTheWeightedSectorAndGrantsItsPrize() {
            OpenRoulette(1);
            int coins = Coins;
            Do("tap lever", "wait 6");
            Assert.Equal(1, Sectors.CurrentSectorIndex);
            Assert.Equal(0, CoreData.SpinsAvailable);
            Assert.Equal(1, PlayerPrefs.GetInt("RouletteCurrentSectorIndex"));
            Assert.Equal("Coins", PlayerPrefs.GetString("RouletteCurrentSectorType"));
            Do("tap okBtn", "wait 1");
            Assert.Equal(coins + Sectors.SectorValues[1], Coins);
            Assert.False(PlayerPrefs.HasKey("RouletteCurrentSectorIndex"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void UnclaimedPrizeIsGrantedOnTheNextVisit() {
            StartMenu(() => { PlayerPrefs.SetInt("RouletteCurrentSectorIndex", 1); PlayerPrefs.SetString("RouletteCurrentSectorType", "Coins"); PlayerPrefs.SetInt("WereGivenSpin", 1); });
            CloseSplashes();
            int coins = Coins;
            Do("tap Minigames", "wait 2");
            Do("tap okBtn", "wait 1");
            Assert.Equal(coins + Sectors.SectorValues[1], Coins);
            Assert.False(PlayerPrefs.HasKey("RouletteCurrentSectorType"));
            Assert.Empty(Errors);
        }

        // with spins left, the lever rests while the unclaimed prize shows: a pull spends no spin and keeps the prize
        [Fact]
        public void LeverRestsWhileAnUnclaimedPrizeShows() {
            StartMenu(() => { Only(5); PlayerPrefs.SetInt("RouletteCurrentSectorIndex", 1); PlayerPrefs.SetString("RouletteCurrentSectorType", "Coins"); PlayerPrefs.SetInt("WereGivenSpin", 1); });
            CloseSplashes();
            CoreData.SpinsAvailable = 1;
            Do("tap Minigames", "wait 2", "tap lever", "wait 6");
            Assert.Equal(1, CoreData.SpinsAvailable);
            Assert.Equal(1, PlayerPrefs.GetInt("RouletteCurrentSectorIndex"));
            Assert.Empty(Errors);
        }

        // a part or an outfit won and left unclaimed is the same prize after a restart (kept as one no draw gives, the
        // cabin or the Bigfoot cockpit, so a prize drawn again shows); a part sold only in packs is never a prize
        // (with every part sold for coins owned, the new-part sector has none and is not drawn)
        [Fact]
        public void PartAndOutfitPrizesSurviveARestartAndPackPartsAreNone() {
            // the host's NewPart and Clothes sectors
            foreach (var won in new[] { (4, (int)CoreDataShop.PartType.cabin, "Cabin"), (11, 556, "Bigfoot cockpit") }) {
                OpenRoulette(1, won.Item1);
                Do("tap lever", "wait 6");
                PlayerPrefs.SetInt("RouletteCurrentSectorPrize", won.Item2);
                FreshProcess.Restart();
                StartMenu();
                CloseSplashes();
                Do("tap Minigames", "wait 2");
                Assert.Equal(won.Item3, Find<RouletteResult>().titleText.text);
                Do("tap okBtn", "wait 1");
                FreshProcess.Restart();
            }
            OpenRoulette(1, 4);
            foreach (var part in CoreDataShop.AllParts)
                if (part.Value.Prices[0] >= 0) RC.RoverPart.GamePartData.UserParts[part.Key] = part.Value.Prices.Count;
            Do("tap lever", "wait 6");
            Assert.NotEqual("NewPart", PlayerPrefs.GetString("RouletteCurrentSectorType"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void BuySpinsIsUnpaidAndAFreeSpinComesOnTheTimer() {
            OpenRoulette(0);
            Assert.Contains("Buy spins", Screen);
            Do("tap buyButton", "wait 2");
            Assert.Equal(0, CoreData.SpinsAvailable);
            // the last free spin was given a day ago; the spin slot is at midnight
            TimerPresets.SpinsTimes = new System.Collections.Generic.List<DateTime> { new DateTime(2000, 1, 1) };
            PlayerPrefs.SetString("PrevFreeSpinTime", SpinTime.PrevFreeSpinTime.Value.AddDays(-1).Ticks.ToString());
            Find<MiniGames>().newSpinByTime();
            Assert.Equal(1, CoreData.SpinsAvailable);
            Assert.Empty(Errors);
        }

        // the host's wheel: 1 Jackpot, 4 NewPart, 7 UpgradePart, 11 Clothes, 14 Attempts; a sector with nothing to give
        // weighs 0 in the draw
        [Fact]
        public void PartUpgradeOutfitAttemptsAndJackpotSectorsGrantTheirPrizes() {
            OpenRoulette(5);
            var lives = CoreData.GameModes.Moon.Data;
            lives.Attempts = lives.MaxAttempts - 1;
            Spin(14);
            Assert.Equal(lives.MaxAttempts, lives.Attempts);
            Assert.Equal(0f, Sectors.SectorTypes[13].BuildDistribution(13));
            int levels = GamePartData.CountOfUpgradeParts;
            Spin(7);
            Assert.Equal(levels + 1, GamePartData.CountOfUpgradeParts);
            foreach (var part in GamePartData.PartsLevels.Keys.ToList()) GamePartData.PartsLevels[part] = GamePartData.MaxLvlUpdate;
            Assert.Equal(0f, Sectors.SectorTypes[6].BuildDistribution(6));
            int parts = GamePartData.CountOfUserParts;
            Spin(4);
            Assert.Equal(parts + 1, GamePartData.CountOfUserParts);
            foreach (var part in CoreDataShop.AllParts) GamePartData.UserParts[part.Key] = part.Value.Prices.Count;
            Assert.Equal(0f, Sectors.SectorTypes[3].BuildDistribution(3));
            var outfits = CoreDataShop.ListPurchasedEquipmentId.ToList();
            Spin(11);
            var won = Assert.Single(CoreDataShop.ListPurchasedEquipmentId.Except(outfits));
            Assert.Equal(CurrencyType.COINS, CoreDataShop.AllEquipComplect[won].CurType);
            CoreDataShop.ListPurchasedEquipmentId.AddRange(CoreDataShop.AllEquipComplect.Keys);
            Assert.Equal(0f, Sectors.SectorTypes[10].BuildDistribution(10));
            int coins = Coins, jackpots = Jackpots();
            Spin(1);
            Assert.Equal(coins + Sectors.SectorValues[0], Coins);
            Assert.Equal(jackpots + 2, Jackpots());   // the game's post between two of ours
            Assert.Empty(Errors);
        }

        static void Spin(int n) { Only(n); Do("tap lever", "wait 6", "tap okBtn", "wait 1"); }

        // the server stand-in's count of jackpot posts (this one included)
        static int Jackpots() {
            using (var web = new System.Net.WebClient())
                return int.Parse(Regex.Match(web.UploadString(Environment.GetEnvironmentVariable("GAME_SERVER") + "/android/jackpot", "user_id=test"), "\"count\":(\\d+)").Groups[1].Value);
        }
    }
}
