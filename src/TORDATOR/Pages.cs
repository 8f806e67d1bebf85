/*
 * Registry that maps page Ids, and the names of those Ids, to the Page objects set in the
 * Inspector. OnEnable registers each serialized field and stamps its PageId. The static Get
 * overloads look pages up through the Instance, which is found in the scene on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TORDATOR {
    [AddComponentMenu("TORDATOR/Pages")]
    public class Pages : MonoBehaviour {
        private static Pages _instance;
        [SerializeField]
        public Page MainMenu;
        [SerializeField]
        public Page PlayMenu;
        [SerializeField]
        public Page TiersOfChallengesMenu;
        [SerializeField]
        public Page TournamentsType;
        [SerializeField]
        public Page TournamentsLauncher;
        [SerializeField]
        public Page TrophyMenu;
        [SerializeField]
        public Page Settings;
        [SerializeField]
        public Page MiniGames;
        [SerializeField]
        public Page HalloweenEvent;
        [SerializeField]
        public Page HalloweenLeaderboard;

        /// <summary>
        /// Filled only by add, so lookups find nothing until OnEnable has run.
        /// </summary>
        Dictionary<Id, Page> idToPage = new Dictionary<Id, Page>();
        Dictionary<string, Page> nameToPage = new Dictionary<string, Page>();

        public static Pages Instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<Pages>();
                }

                return _instance;
            }
        }

        public enum Id {
            None,
            MainMenu,
            PlayMenu,
            TiersOfChallengesMenu,
            TournamentsType,
            TournamentsLauncher,
            TrophyMenu,
            Settings,
            MiniGames,
            HalloweenEvent,
            HalloweenLeaderboard,
        }

        private void OnEnable() {
            add(Id.MainMenu, MainMenu);
            add(Id.PlayMenu, PlayMenu);
            add(Id.TiersOfChallengesMenu, TiersOfChallengesMenu);
            add(Id.TournamentsType, TournamentsType);
            add(Id.TournamentsLauncher, TournamentsLauncher);
            add(Id.TrophyMenu, TrophyMenu);
            add(Id.Settings, Settings);
            add(Id.MiniGames, MiniGames);
            add(Id.HalloweenEvent, HalloweenEvent);
            add(Id.HalloweenLeaderboard, HalloweenLeaderboard);
        }

        public static Page Get(Id id) {
            Pages pages = Instance;
            // An unregistered Id, including None, returns null; PageController.GoBackFunc and
            // ReopenPage stop on that null.
            if (pages.idToPage.ContainsKey(id))
                return pages.idToPage[id];

            return null;
        }

        public static Page Get(string name) {
            Pages pages = Instance;
            // Keys are enum names such as "MainMenu", matched exactly, so Page.MoveToPageByName
            // needs that spelling.
            if (pages.nameToPage.ContainsKey(name))
                return pages.nameToPage[name];

            return null;
        }

        private void add(Id id, Page page) {
            // Dictionary.Add rejects a key that is already present rather than replacing it.
            idToPage.Add(id, page);
            nameToPage.Add(id.ToString(), page);

            // Gives the page the Id that PageController stores and pushes when this page becomes
            // current.
            page.PageId = id;
        }
        
    }
}
