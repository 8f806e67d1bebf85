using System;
using RC;
using RC.Currency;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests {
    public class HalloweenTests : MenuTest {
        public override void Dispose() { Environment.SetEnvironmentVariable("GAME_CLOCK", null); base.Dispose(); }

        // Job 12, inside the 2016 event: the offer at start opens the event page; candy, the candy packs, the leaderboard, play.
        [Fact]
        public void EventPageCandyLeaderboardAndPlay() {
            using (var web = new System.Net.WebClient())
                web.UploadValues(Environment.GetEnvironmentVariable("GAME_SERVER") + "/android/halloween_event_result", new System.Collections.Specialized.NameValueCollection {
                    { "gc_id", "rival-" + Guid.NewGuid() }, { "name", "Rival" }, { "result", "777" } });
            Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-10-26T12:00:00");
            StartMenu();
            Assert.Equal("HalloweenEventOffer", Top);
            Assert.Contains("[MainMesh] Halloween event", Screen);   // the event's tile
            Do("tap btn_open", "wait 1");
            Assert.Equal(TORDATOR.Pages.Id.HalloweenEvent, TORDATOR.PageController.CurrentPage);
            Assert.Contains("Challenge 1/7", Screen);
            Do("tap candyBar", "wait 1");   // the candy packs (store: unpaid)
            Assert.Equal("GetCandyOffer", Top);
            Assert.Equal(2, Count(Screen, "[btnTextMesh] $"));
            CloseSplashes();
            Do("tap leaderBoardBtn", "wait 1");
            Assert.True(FreshProcess.RunUntil(() => Screen.Contains("[valueText] 777")));
            Do("key Escape", "wait 1");
            CurrencyManager.SetMoney(1000, CurrencyType.CANDY);
            Do("tap playBtn", "wait 3");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(CoreData.GameModes.SpecialEvent, CoreData.gameMode);
            Assert.Empty(Errors);
        }
    

        // Job 12, before the event: its tile counts down to the start (the pages' count to the end reads the device clock)
        [Fact]
        public void TileCountsDownToTheStart() {
            Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-10-20T12:00:00");
            StartMenu();
            CloseSplashes();
            Assert.Contains("[MainMesh] Starts in 03d", Screen);
            Assert.Empty(Errors);
        }

        // Job 12, the candy chest: 150 candy per item already claimed opens the next; claiming grants the outfit item,
        // keeps the candy (a running total) and locks the chest at the next step's price.
        [Fact]
        public void CandyChestGrantsItsItem() {
            Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-10-26T12:00:00");
            HalloweenGiftBtn.equipmentId = -1;   // (a static read once a process)
            StartMenu(() => { UnityEngine.PlayerPrefs.SetInt("Halloween2016EquipmentId", 431); UnityEngine.PlayerPrefs.SetInt("Halloween2016EquipmentIndex", 1); });
            CurrencyManager.SetMoney(200, CurrencyType.CANDY);
            Do("tap btn_open", "wait 1", "tap giftBtn/uiItem", "wait 1");
            Assert.Equal("HalloweenGift", Top);
            Do("tap okBtn", "wait 1");
            Assert.Contains(431, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Equal(200, CurrencyManager.GetCurrency(CurrencyType.CANDY).GetBalance());
            Assert.Contains("200/300", Screen);
            Assert.Null(Top);
            Assert.Empty(Errors);
        }

        // Job 12, after the event: a player who played it (gift tries saved) and placed in the top 5 gets both gifts.
        [Fact]
        public void GiftsWhenTheEventEnds() {
            using (var web = new System.Net.WebClient())
                web.UploadValues(Environment.GetEnvironmentVariable("GAME_SERVER") + "/android/halloween_event_result", new System.Collections.Specialized.NameValueCollection {
                    { "gc_id", "G:" + PlayerId.Substring(1) }, { "name", "Player" }, { "result", "100000000" } });
            Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-11-02T12:00:00");
            RC.UI.HalloweenIsOverOffer.needCheckHalloweenIsOverOffer = true;
            StartMenu(() => UnityEngine.PlayerPrefs.SetInt("Halloween2016CanTakeGifts", 5));
            FreshProcess.RunUntil(() => false, 1);   // the place comes from the server after the start's offer (daily)
            CloseSplashes();
            Do("tap Trophies", "wait 1", "key Escape", "wait 1");   // back on the main page: the next offer
            Assert.Equal("HalloweenIsOverOffer", Top);
            Do("tap btn_ok", "wait 1");
            Assert.Contains(611, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Contains(612, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Equal("HalloweenGift", Top);
            Do("tap okBtn", "wait 1");   // OK closes the first gift and opens the second
            Assert.Contains("Halloween cockpit", Screen);
            Assert.False(UnityEngine.PlayerPrefs.HasKey("Halloween2016CanTakeGifts"));
            Assert.Empty(Errors);
        }

        // Job 12, after the event: a player who opened the menu while it ran is told that it has ended.
        [Fact]
        public void TheEndShowsToAPlayerWhoSawTheEvent() {
            Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-10-26T12:00:00");
            StartMenu();
            UnityEngine.EngineHost.Quit();
            FreshProcess.Restart();
            Environment.SetEnvironmentVariable("GAME_CLOCK", "2016-11-02T12:00:00");
            StartMenu();
            Assert.Equal("HalloweenIsOverOffer", Top);
            Assert.Contains("Halloween has ended", Screen);
            Assert.Empty(Errors);
        }
    }
}
