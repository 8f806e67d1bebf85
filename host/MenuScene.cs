// The host's scene table: the main menu scene (MenuNew, build index 1). Each page is a child of Pages holding the
// screen controller of that page (they hide themselves in Awake and come back when the camera reaches the page);
// the splashes hang under SplashController; buttons the Inspector wires to page moves are tk2dUIItems with a
// CustomizerAction whose onClick holds the call.
using System;
using RC.UI;
using TORDATOR;
using UnityEngine;
using UnityEngine.Events;

namespace Host {
    public static partial class Scenes {
        static void MenuNew() {
            Add(Root("SequenceInitializer"), "TORDATOR.SequenceInitializer");
            var camera = Root("MainMenuCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<tk2dCamera>();
            camera.transform.position = new Vector3(0, 0, -10);

            var pageController = Root("PageController").AddComponent<PageController>();
            Set(pageController, "mainMenuCameraTransform", camera.transform);
            var pages = Root("Pages").AddComponent<Pages>();
            Root("MainMenuController").AddComponent<MainMenuController>();
            Root("BarController").AddComponent<BarController>();
            Root("KTplayButtonController").AddComponent<KTplayButtonController>();

            // pages on a grid counted in screens
            MenuPage(pages.MainMenu, 0, 0);
            MenuPage(pages.PlayMenu, 1, 0);
            MenuPage(pages.TiersOfChallengesMenu, 1, -1);
            MenuPage(pages.TournamentsType, 2, 0);
            MenuPage(pages.TournamentsLauncher, 3, 0);
            MenuPage(pages.TrophyMenu, 4, 0);
            MenuPage(pages.Settings, 0, 1);
            MenuPage(pages.MiniGames, 5, 0);
            MenuPage(pages.HalloweenEvent, -1, 0);
            MenuPage(pages.HalloweenLeaderboard, -2, 0);

            // main menu: the mode tiles, the settings button
            var mainGen = pages.MainMenu.gameObject.AddComponent<MainMenuPlaneGenerator>();
            MenuGenerator(mainGen, pages.MainMenu);
            MenuButton(pages.MainMenu, "SettingsButton", pages.MainMenu, "MoveToPageByName", "Settings");

            // planets
            var planetsGen = pages.PlayMenu.gameObject.AddComponent<PlanetsPlaneGenerator>();
            MenuGenerator(planetsGen, pages.PlayMenu);
            Set(planetsGen, "levels", MenuPlanets());
            var planet = (PlanetsPlane)Get(planetsGen, "planePref");
            var candies = new GameObject[3];
            for (int i = 0; i < 3; i++) { candies[i] = new GameObject("candy" + i); candies[i].transform.SetParent(((GameObject)Get(planet, "candyContainter")).transform, false); }
            Set(planet, "candySprites", candies);
            Set(planet, "candyOffset", new[] { new Vector2(0, 0), new Vector2(-0.2f, 0), new Vector2(-0.4f, 0) });
            GameUnder(planet, "buyButton", "buttonText");   // the price is the buy button's label

            // challenges
            var tierGen = pages.TiersOfChallengesMenu.gameObject.AddComponent<ChallengeTierGenerator>();
            MenuGenerator(tierGen, pages.TiersOfChallengesMenu, null);
            MenuOwnItem((Component)Get(Get(tierGen, "planePref"), "buttonPref"));
            // the daily challenge button (timer or "Daily challenge"), wired to the daily challenge offer
            var daily = new GameObject("DailyChallengeButtonController").AddComponent<DailyChallengeButtonController>();
            daily.transform.SetParent(pages.TiersOfChallengesMenu.transform, false);
            var dailyButton = (Component)Get(daily, "dailyChallengeButton");
            ((UnityEvent)Get(dailyButton.gameObject.AddComponent<CustomizerAction>(), "onClick")).AddPersistentCall(tierGen, "StartDailyChallenge");

            // tournaments
            var tourType = pages.TournamentsType.gameObject.AddComponent<TournamentsTypePlaneGenerator>();
            Set(tourType, "page", pages.TournamentsType);
            var tourPlane = new GameObject("TournamentTypePlane").AddComponent<TournamentTypePlane>();
            tourPlane.transform.SetParent(pages.TournamentsType.transform, false);
            Set(tourPlane, "openCloseAnimation", MenuOpeningClosing(tourPlane));
            MenuOwnItem(tourPlane);
            Set(tourType, "plane", tourPlane);
            var launcher = pages.TournamentsLauncher.gameObject.AddComponent<TournamentsLauncherMenu>();
            Set(launcher, "page", pages.TournamentsLauncher);

            // trophies
            var trophiesGen = pages.TrophyMenu.gameObject.AddComponent<TrophiesPlaneGenerator>();
            MenuGenerator(trophiesGen, pages.TrophyMenu, "showAndHideAnimation");

            // settings
            var settings = pages.Settings.gameObject.AddComponent<TORDATOR.Settings>();
            Set(settings, "page", pages.Settings);

            // roulette
            var roulette = pages.MiniGames.gameObject.AddComponent<RC.MiniGame.MiniGames>();
            Set(roulette, "page", pages.MiniGames);
            MenuRoulette(roulette, pages.MiniGames);

            // Halloween event
            var halloween = pages.HalloweenEvent.gameObject.AddComponent<HalloweenEventMenu>();
            Set(halloween, "page", pages.HalloweenEvent);
            ((GameObject)Get(halloween, "giftBtn")).AddComponent<HalloweenGiftBtn>();   // the candy chest
            var board = pages.HalloweenLeaderboard.gameObject.AddComponent<HalloweenLeaderboard>();
            Set(board, "page", pages.HalloweenLeaderboard);

            var splashes = Root("SplashController").AddComponent<SplashController>();
            MenuSplashes(splashes);
            MenuComplete(pages.gameObject);
            MenuComplete(splashes.gameObject);
        }

        // The wheel: 16 sectors named Prefix_Number_Type under the spinning part (the sector values are Sectors'),
        // the lamp rings, the lever and the back button (a CustomizerAction going back a page).
        static void MenuRoulette(Component roulette, Page page) {
            string[] types = { "Jackpot", "Coins", "Coins", "NewPart", "Coins", "Coins", "UpgradePart", "Coins", "Coins",
                "Coins", "Clothes", "Coins", "Coins", "Attempts", "Coins", "Coins" };
            var wheel = (Transform)Get(roulette, "spinningPart");
            for (int i = 0; i < types.Length; i++) {
                var sector = new GameObject("Sector_" + (i + 1) + "_" + types[i]);
                sector.transform.SetParent(wheel, false);
                var text = new GameObject("text");
                text.transform.SetParent(sector.transform, false);
                text.AddComponent<tk2dTextMesh>();
            }
            // the buy button (its price inside it), its title and the sold-out sign in the container that shows and hides them; the timer's icon and text in theirs
            GameUnder(roulette, "buyButton", "buyButtonText");
            GameUnder(roulette, "buyButtonCotainer", "buyButtonTitleText", "buyButton", "soldOutButton");
            GameUnder(roulette, "freeSpinTimerContainer", "freeSpinTimerIcon", "freeSpinTimerText");
            MenuLamps(roulette, "lampsAroundSpinsCount", 12);
            MenuLamps(roulette, "arrowIndicators", 3);
            var lever = Get(roulette, "lever");
            var handle = new GameObject("lever");
            handle.transform.SetParent(roulette.transform, false);
            handle.AddComponent<tk2dUIItem>();
            Set(lever, "leverUIItems", handle.GetComponent<tk2dUIItem>());
            Set(lever, "lever", handle.transform);
            // the prize window hides itself in Awake, which must run before the first spin: it is a root of the scene,
            // not a child of the page (that page hides itself first), and it opens and closes itself
            var result = (Component)Get(roulette, "rouletteResult");
            result.transform.SetParent(null, false);
            Set(result, "animationManager", result.gameObject.AddComponent<DOEOpeningClosing>());
            var back = (Component)Get(roulette, "backButton");
            back.gameObject.AddComponent<tk2dUIItem>();
            ((UnityEvent)Get(back, "onClick")).AddPersistentCall(page, "GoBack");
        }

        static void MenuLamps(Component roulette, string field, int count) {
            var lamps = Get(roulette, field);
            var container = new GameObject(field);
            container.transform.SetParent(roulette.transform, false);
            for (int i = 0; i < count; i++) {
                var lamp = new GameObject("lamp" + i);
                lamp.transform.SetParent(container.transform, false);
                lamp.AddComponent<tk2dSprite>();
            }
            Set(lamps, "container", container.transform);
            Set(lamps, "spriteIds", new[] { 105, 106, 107 });
        }

        // The engine fills scene references only a few levels deep; this fills what is still empty further down
        // (the text meshes of a ShadowTextMesh on a plane inside a splash...), as the scene file would.
        static void MenuComplete(GameObject root) {
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) {
                if (c.GetType().Assembly == typeof(GameObject).Assembly || c.GetType().Assembly == typeof(tk2dUIItem).Assembly) continue;
                for (var k = c.GetType(); k != typeof(MonoBehaviour); k = k.BaseType)
                    foreach (var f in k.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
                        if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(c) != null) continue;
                        var ft = f.FieldType;
                        if (ft == typeof(GameObject)) { var g = new GameObject(f.Name); g.transform.SetParent(c.transform, false); f.SetValue(c, g); continue; }
                        if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || ft.IsAssignableFrom(c.GetType())) continue;
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        f.SetValue(c, ft == typeof(Transform) ? (object)child.transform : child.AddComponent(ft));
                    }
            }
        }

        static void MenuPage(Page page, float x, float y) {
            Set(page, "pagePosition", new Vector2(x, y));
        }

        // a plane generator on its page: the page reference, and the first plane (item 0 of the pool) opening and
        // closing itself
        static void MenuGenerator(Component generator, Page page, string animationField = "openCloseAnimation") {
            Set(generator, "page", page);
            var plane = (Component)Get(generator, "planePref");
            if (animationField != null) Set(plane, animationField, MenuOpeningClosing(plane));
            MenuOwnItem(plane);
        }

        // a plane's opening and closing as its prefab wires them: a DOEAnimation scaling the plane up from nothing,
        // restarted on opening and played backwards on closing (the plane hides when it ends)
        static DOEOpeningClosing MenuOpeningClosing(Component plane) {
            var openClose = plane.gameObject.AddComponent<DOEOpeningClosing>();
            var scale = plane.gameObject.AddComponent<DOEAnimation>();
            scale.animationType = DG.Tweening.DOTweenAnimationType.Scale;
            scale.isFrom = true;
            scale.endValueV3 = Vector3.zero;
            scale.duration = 0.25f;
            scale.autoPlay = false;
            scale.autoKill = false;
            scale.ActionAfterCreation = DOEAnimation.TypesOfActions.Rewind;   // made at rest, full size
            ((UnityEvent)Get(openClose, "OnOpen")).AddPersistentCall(scale, "DOERestart");
            ((UnityEvent)Get(openClose, "OnClose")).AddPersistentCall(scale, "DOEPlayBackwards");
            return openClose;
        }

        // a plane or button is tapped on its own tk2dUIItem
        static void MenuOwnItem(Component c) {
            var item = c.GetComponent<tk2dUIItem>() ?? c.gameObject.AddComponent<tk2dUIItem>();
            for (var t = c.GetType(); t != null; t = t.BaseType)
                if (t.GetField("item", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly) != null) { Set(c, "item", item); return; }
        }

        // a button the Inspector wires to a method: tk2dUIItem + CustomizerAction.onClick
        static GameObject MenuButton(Component parent, string name, UnityEngine.Object target, string method, object argument = null) {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<tk2dUIItem>();
            var action = go.AddComponent<CustomizerAction>();
            ((UnityEvent)Get(action, "onClick")).AddPersistentCall(target, method, argument);
            return go;
        }

        // the planets of the Planets page (TORDATOR.LevelInfo is internal): price and menu position
        static Array MenuPlanets() {
            var t = T("TORDATOR.LevelInfo");
            int[] costs = { 0, 500, 1000, 1500, 2500, 3500, 5000, 6500, 8000, 10000, 12000, 15000, 18000, 21000, 25000, 30000 };
            var a = Array.CreateInstance(t, costs.Length);
            for (int i = 0; i < costs.Length; i++) {
                var info = Activator.CreateInstance(t, true);
                Set(info, "LevelName", (RC.Level.Level.LevelName)(i + 1));
                Set(info, "Cost", costs[i]);
                Set(info, "LevelPositionInMenu", i);
                Set(info, "ExcludeParts", new RC.CoreDataShop.PartType[0]);
                Set(info, "numberOfCandy", 1 + i % 3);
                a.SetValue(info, i);
            }
            return a;
        }

        // Splashes that hide themselves in Awake (SplashTrophies: in Start) start active, so that runs; the rest start inactive.
        static readonly string[] menuSelfHiding = {
            "MessageBox", "YesNoMessageBox", "RateMe", "NoDailyLivesMessage", "StopADSOffer", "BigfootOffer",
            "DailyChallengeOffer", "HalloweenEventOffer", "HalloweenIsOverOffer", "GetCandyOffer", "HalloweenGift",
            "SplashADSMessage", "TrophyTskNotification", "SplashCoinsShop", "SplashDevMenu",
            "SplashEquipmentShop", "SplashGiveGift", "SplashHelp", "SplashLevelEnded", "SplashLockScreen",
            "SplashPartsShop", "SplashPause", "SplashSpecialEventInfo", "SplashTrophies", "SplashCouponReward", "SplashTrophiesComplete",
            "SplashUpdateScreen" };

        static void MenuSplashes(SplashController controller) {
            // the category tiles are clones of this one; a tile is clicked through its own tk2dUIItem
            ((Component)Get(controller.splashCategoryShop, "planeShopCategoryPref")).gameObject.AddComponent<tk2dUIItem>();
            // the language list: a button per language, named Language_<code>
            var codes = new[] { LanguageCode.EN, LanguageCode.RU, LanguageCode.DE, LanguageCode.FR, LanguageCode.ES, LanguageCode.IT, LanguageCode.PT };
            var options = new SplashSwitchLanguage.LanguageOption[codes.Length];
            for (int i = 0; i < codes.Length; i++) {
                var button = new GameObject("Language_" + codes[i]).AddComponent<SimpleBtn>();
                button.transform.SetParent(controller.splashSwitchLanguage.transform, false);
                button.btnTextMesh.text = codes[i].ToString();
                options[i] = new SplashSwitchLanguage.LanguageOption { Code = codes[i], Button = button };
            }
            Set(controller.splashSwitchLanguage, "languages", options);
            controller.splashMessageBox.hidePrevious = false;   // a dialog box leaves the splash under it open
            controller.halloweenGift.gameObject.AddComponent<DOEOpeningClosing>();   // it opens and closes itself (the second gift opens when the first closes)
            foreach (var f in typeof(SplashController).GetFields()) {
                var splash = f.GetValue(controller) as RC.SplashBase;
                if (splash == null) continue;
                bool hides = false;
                for (var k = splash.GetType(); k != typeof(RC.SplashBase); k = k.BaseType)
                    if (Array.IndexOf(menuSelfHiding, k.Name) >= 0) hides = true;
                if (!hides) splash.gameObject.SetActive(false);
            }
        }
    }
}
