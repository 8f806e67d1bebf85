/*
 * Builds the main menu's row of game-mode tiles ("planes") from a list of InfoOfPlane entries
 * sorted by Position. Each generated plane gets its title, sprite, colours, info text and click
 * action from its entry. Optional tiles for cash games, tournaments and the Halloween event are
 * added or removed from SDK state, the game start count and event timing. While the menu is active
 * they are queued and slid in one by one; otherwise they are only inserted into the list. Opening
 * the page hides the planes, waits, then enters them in turn, and Update refreshes the Halloween
 * start countdown on its tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using RC;
using RC.GumblerGame;
using RC.SDK;
using RC.UI;

namespace TORDATOR
{
    public class MainMenuPlaneGenerator : PlaneGenerator<MainMenuPlane>
    {
        [SerializeField, Header("MainMenuPlaneGenerator")]
        private Page page;

        [Header("Configure of animations")]
        [SerializeField]
        private float startPauseTime;

        [SerializeField]
        private float intervalTime;

        private static MainMenuPlaneGenerator _instance;
        public static MainMenuPlaneGenerator Instance
        {
            get { return RC2Utill.GetInstance<MainMenuPlaneGenerator>(ref _instance); }
        }

        /// <summary>
        /// Plane currently showing the Halloween tile. It is cleared on every re-sort, because
        /// indices can move, and set again in setContentOfPlane.
        /// </summary>
        private MainMenuPlane halloweenPlane;
        private float             realTime;
        /// <summary>
        /// True only while the Halloween event is neither active nor completed and NTP time is
        /// available, i.e. while counting down to its start.
        /// </summary>
        private bool              updateTimer;
        private bool              isOpening;
        private bool              isClosing;

        /// <summary>
        /// Tiles that are always listed. Their Positions 0, 1, 4 and 5 leave 2 and 3 for cash games
        /// and tournaments, and the Halloween tile's -1 sorts it first. All Positions are distinct,
        /// so the sort order is fixed.
        /// </summary>
        private List<InfoOfPlane> infoOfButtos = new List<InfoOfPlane>
        {
            new InfoOfPlane
            {
                NameOfGame   = "Planets",
                SpriteName   = "background_expeditions",
                TextСontourColor = 0xA60600,
                TextGradientColor = 0xFFDCD4,
                OnClick      = () => PageController.MoveToPageFunc(Pages.Instance.PlayMenu),
                Position     = 0,
            },
            new InfoOfPlane
            {
                NameOfGame   = "Challenges",
                SpriteName   = "background_challenges",
                TextСontourColor = 0x991111,
                TextGradientColor = 0xFFF9EC,
                OnClick      = () => PageController.MoveToPageFunc(Pages.Instance.TiersOfChallengesMenu),
                Position     = 1,
            },
            new InfoOfPlane
            {
                NameOfGame   = "Trophies",
                SpriteName   = "background_trophy",
                TextСontourColor = 0x2557,
                TextGradientColor = 0xDFFFFF,
                OnClick      = () => PageController.MoveToPageFunc(Pages.Instance.TrophyMenu),
                Position     = 4,
            },
            new InfoOfPlane
            {
                NameOfGame   = "Minigames",
                SpriteName   = "background_minigames",
                TextСontourColor = 0x2B0358,
                TextGradientColor = 0xEDD6FF,
                OnClick      = () => PageController.MoveToPageFunc(Pages.Instance.MiniGames),
                Position     = 5,
            },
        };

        /// <summary>
        /// Tiles waiting to slide in while the menu is active. Being a stack, the tile added last
        /// opens first.
        /// </summary>
        private Stack<InfoOfPlane>   stackToOpen     = new Stack<InfoOfPlane>();

        /// <summary>
        /// Static, so the scroll position outlives this instance; preGenerationInitialize passes it
        /// and its setter to saveScrollPosition.
        /// </summary>
        private static float oldScollPosition = 0f;

        private static InfoOfPlane gumblerPlane = new InfoOfPlane
        {
            NameOfGame        = "Cash games",
            SpriteName        = "background_gumbler",
            TextСontourColor  = 0x2B8C,
            TextGradientColor = 0xC4E6FA,
            OnClick           = () => GumblerGameController.StartGumblerGame(),
            Position          = 2,
        };

        private static InfoOfPlane tournamentPlane = new InfoOfPlane
        {
            NameOfGame = "Tournaments",
            SpriteName = "background_tournaments",
            TextСontourColor = 0x2B8C,
            TextGradientColor = 0xC4E6FA,
            OnClick = () => PageController.MoveToPageFunc(Pages.Instance.TournamentsType),
            Position     = 3,
        };

        /// <summary>
        /// Its click opens the event page only while the event is active, so during the start
        /// countdown the tile shows the timer but does nothing.
        /// </summary>
        private static InfoOfPlane halloweenInfoOfButton = new InfoOfPlane
        {
            NameOfGame   = "Halloween\nevent",
            SpriteName   = "background_halloween",
            TextСontourColor = 0x991111,
            TextGradientColor = 0xFFF9EC,
            OnClick      = () => 
            {
                if(CoreData.EventActive("Halloween2016"))
                    PageController.MoveToPageFunc(Pages.Instance.HalloweenEvent);
            },
            Position     = -1
        };

        protected override void OnEnable()
        {
            base.OnEnable();

            GumblerSDK.isEnableEvent += gumblerEnableEvent;

            if(MainMenuController.Instance != null)
                MainMenuController.Instance.ShowOffers();

            // Runs on every enable, so the Halloween tile and countdown follow the event state
            // each time the menu is shown.
            onEnableSpecialEvent();
        }

        private void Update()
        {
            if(!updateTimer)
                return;
            // Same throttle as the Halloween menu: the leftover fraction is kept so refreshes stay
            // about one second apart.
            if(realTime >= 1)
            {
                updateRealTimeLeft();
                --realTime;
            }
            else
            {
                realTime += Time.deltaTime;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            GumblerSDK.isEnableEvent -= gumblerEnableEvent;
        }

        /// <summary>
        /// Optional tiles are gathered first: cash games only when the SDK is enabled and the game
        /// has started more than the threshold times, tournaments when that mode is enabled, and
        /// Halloween only while its event is active. If the object is already active here,
        /// addInfoOfPlane queues the tiles for animation instead of inserting them. Dot paging is
        /// used only above three planes, e.g. 5 planes give 5 dots and 3 give 0. The visible length
        /// subtracts the content's left offset twice, as a margin on each side.
        /// </summary>
        protected override void preGenerationInitialize()
        {
            if(CoreData.MainData.CountOfStartingGame > GumblerSDK.COUNT_OF_START_FOR_GUMBLER)
            {
                if(GumblerSDK.IsGumblerEnabled())
                {
                    addInfoOfPlane(gumblerPlane);
                }
            }
            if(GameModeTournament.IsEnable)
            {
                addInfoOfPlane(tournamentPlane);
            }
            updateSpecialEvent();
            updateInfoOfButtos();
            _instance                = this;
            page.OnComeInStart       = comeInThisPageStart;
            page.OnComeInEnd         = comeInThisPageEnd;
            page.OnGoOutStart        = Close;
            numberOfDotPage          = numberOfPlanes > 3 ? numberOfPlanes : 0;
            visibleAreaLength        = CameraConfig.ScreenWidthPerUnits - 2 * contentOffset.transform.localPosition.x;
            saveScrollPosition(oldScollPosition, (x) => oldScollPosition = x);
            updateInfoOfButtos();
        }

        protected override void postGenerationInitialize()
        {
            // All planes start hidden; open() or openNewPlane reveals them.
            for(var i = 0; i < planes.Count; i++)
                planes[i].gameObject.SetActive(false);
        }

        /// <summary>
        /// The index matches the sorted infoOfButtos. When the entry is the Halloween tile, its
        /// plane is remembered and the countdown is refreshed at once, so the text does not wait up
        /// to a second for Update.
        /// </summary>
        protected override void setContentOfPlane(MainMenuPlane plane, int index)
        {
            InfoOfPlane info         = infoOfButtos[index];

            plane.SetContent(info.NameOfGame, info.SpriteName , ColorPresets.HexColor(info.TextСontourColor), ColorPresets.HexColor(info.TextGradientColor), info.OnClick);
            plane.SetInfoText(info.Info);
            if(info == halloweenInfoOfButton)
            {
                halloweenPlane = plane;
                if(updateTimer)
                    updateRealTimeLeft();
            }
        }

        /// <summary>
        /// Stops at once if nothing was generated. Planes are hidden first unless a Close is in
        /// progress. If enterAndExitAnimation is off, each plane is shown and entered with a pause
        /// between. Example: pause 0.2 s, interval 0.1 s and 4 planes enter at 0.2, 0.3, 0.4 and
        /// 0.5 s. Queued new tiles are flushed at the end.
        /// </summary>
        private System.Collections.IEnumerator open()
        {
            if(planes.Count == 0)
                yield break;

            isOpening = true;

            if(!isClosing)
            {
                foreach (BasePlane plane in planes)
                {
                    plane.gameObject.SetActive(false);
                }
            }

            yield return new WaitForSeconds(startPauseTime);

            isClosing = false;
            if(!enterAndExitAnimation)
            {
                foreach (BasePlane plane in planes)
                {
                    plane.gameObject.SetActive(true);
                    // An exception from one plane is logged with its name so the remaining planes
                    // still enter.
                    try
                    {
                        plane.OnEnter();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(plane.name + "\n" + e);
                    }
                    yield return new WaitForSeconds(intervalTime);
                }
            }
            yield return openAllNewPlanes();

            isOpening = false;
        }

        /// <summary>
        /// A duplicate is ignored. An inactive menu inserts and re-sorts directly, since there is
        /// nothing to animate. An active menu pushes the tile onto the queue and starts a flush
        /// unless open() or a flush is already running, as those loop until the queue is empty.
        /// </summary>
        private void addInfoOfPlane(InfoOfPlane info)
        {
            if(infoOfButtos.Contains(info))
                return;

            if(!gameObject.activeInHierarchy)
            {
                infoOfButtos.Add(info);
                updateInfoOfButtos();
                return;
            }

            stackToOpen.Push(info);

            if(isOpening || isNewPlaneOpening)
                return;
            StartCoroutine(openAllNewPlanes());
        }

        /// <summary>
        /// Removes the tile if present and always re-sorts, which also updates numberOfPlanes and
        /// clears halloweenPlane.
        /// </summary>
        private void removInfoOfPlane(InfoOfPlane info)
        {
            if(infoOfButtos.Contains(info))
                infoOfButtos.Remove(info);
            updateInfoOfButtos();
        }

        /// <summary>
        /// Sorts by ascending Position and sets numberOfPlanes from the list count. halloweenPlane
        /// is dropped because its index may have moved.
        /// </summary>
        private void updateInfoOfButtos()
        {
            halloweenPlane = null;
            infoOfButtos.Sort((x, y) => x.Position.CompareTo(y.Position));
            numberOfPlanes = infoOfButtos.Count;
        }

        /// <summary>
        /// Inserts and re-sorts, then hides the plane at the tile's new index and calls its
        /// OnEnter. Every later plane is set one slot left of its place and tweened right by one
        /// width. Example: a new tile at index 2 makes plane 3 jump to x = 2w and slide to 3w over
        /// duration seconds.
        /// </summary>
        private void openNewPlane(InfoOfPlane info, float duration = 0.3f)
        {
            if(!infoOfButtos.Contains(info))
                infoOfButtos.Add(info);

            updateInfoOfButtos();

            int indexOfNewPlane = infoOfButtos.IndexOf(info);

            MainMenuPlane plane = planes[indexOfNewPlane];
            plane.gameObject.SetActive(false);
            plane.OnEnter();

            for(var i = indexOfNewPlane + 1; i < planes.Count; ++i)
            {
                plane = planes[i];
                plane.transform.localPosition = new Vector3(plane.TotalWidth * (i - 1), 0, 0);
                plane.transform.DOLocalMoveX(plane.TotalWidth * i, duration);
            }
        }

        private bool isNewPlaneOpening = false;
        /// <summary>
        /// Waiting duration after each tile lets one slide finish before the next starts. The flag
        /// stops addInfoOfPlane from starting a second flush meanwhile.
        /// </summary>
        private System.Collections.IEnumerator openAllNewPlanes(float duration = 0.3f)
        {
            isNewPlaneOpening = true;
            while(stackToOpen.Count != 0 )
            {
                openNewPlane(stackToOpen.Pop(), duration);

                yield return new WaitForSeconds(duration);
            }
            isNewPlaneOpening = false;
        }

        /// <summary>
        /// Here canGiveGift just means the event is active. The tile is shown if the event is
        /// active or its start countdown runs. Example: not active, not completed and NTP available
        /// turn on the timer and show the tile, while a completed event removes the tile. The list
        /// changes only when shown and listed states differ.
        /// </summary>
        private void onEnableSpecialEvent()
        {
            CoreData.FindSpecialEvent();
            bool canGiveGift     = CoreData.EventActive("Halloween2016");
            bool completedGift   = CoreData.CompletedSpecialEvents.Contains("Halloween2016");
            updateTimer          = !completedGift && !canGiveGift && NTP.IsOk;
            bool showHalloweenEvent = canGiveGift || updateTimer;
            bool haveHalloweenEvent = infoOfButtos.Contains(halloweenInfoOfButton);

            if(showHalloweenEvent != haveHalloweenEvent)
            {
                if(haveHalloweenEvent)
                    removInfoOfPlane(halloweenInfoOfButton);
                else
                    addInfoOfPlane(halloweenInfoOfButton);
            }
        }

        /// <summary>
        /// Lists the Halloween tile only while the event is active. onEnableSpecialEvent may add it
        /// again later for the start countdown.
        /// </summary>
        private void updateSpecialEvent()
        {
            if(CoreData.EventActive("Halloween2016"))
            {
                if(!infoOfButtos.Contains(halloweenInfoOfButton))
                    infoOfButtos.Add(halloweenInfoOfButton);
            }
            else
            {
                if(infoOfButtos.Contains(halloweenInfoOfButton))
                    infoOfButtos.Remove(halloweenInfoOfButton);
            }
        }

        /// <summary>
        /// Uses NTP time and counts down to the event StartTime. At zero it clears the tile's text,
        /// refreshes event data, shows the event offer and stops the timer. It does nothing until
        /// the Halloween plane is generated.
        /// </summary>
        private void updateRealTimeLeft()
        {
            if(halloweenPlane == null)
                return;
            DateTime date       = NTP.Instance.Date;
            float totalSeconds  = (float)(CoreDataShop.Halloween2016EventItem.StartTime - date).TotalSeconds;
            if(totalSeconds <= 0)
            {
                halloweenPlane.SetInfoText(string.Empty);
                CoreData.FindSpecialEvent();
                HalloweenEventOffer.ShowHalloweenEventOffer();
                updateTimer = false;
            }
            else
            {
               halloweenPlane.SetInfoText(TextPresets.Get(TextPresets.StartIn) + '\n' + TextFormatter.FormatTimeHhmmss(totalSeconds));
            }        
        }

        public void Open()
        {
            StartCoroutine(open());
        }

        /// <summary>
        /// isClosing stays true while every plane's OnExit runs, and the loop stops early if the
        /// flag is cleared during one of those calls. open() reads the flag to skip hiding planes.
        /// </summary>
        public void Close()
        {
            isClosing = true;
            for(var i = 0; i < planes.Count && isClosing; i++)
                planes[i].OnExit();
            isClosing = false;
        }

        public void OpenKTPlay()
        {
            KTPlaySDK.Show();
        }

        /// <summary>
        /// Enabling needs the same start-count threshold as preGenerationInitialize; disabling
        /// removes the tile regardless.
        /// </summary>
        private void gumblerEnableEvent(bool isEnable)
        {
            if(isEnable)
            {
                if (CoreData.MainData.CountOfStartingGame > GumblerSDK.COUNT_OF_START_FOR_GUMBLER)
                    addInfoOfPlane(gumblerPlane);
            }
            else
            {
                removInfoOfPlane(gumblerPlane);
            }
        }

        /// <summary>
        /// Hides the top bar, shows the KT play button and starts the entry animation when the page
        /// starts coming in.
        /// </summary>
        private void comeInThisPageStart()
        {
            BarController.Instance.gameObject.SetActive(false);
            KTplayButtonController.Show(this);
            Open();
        }

        private void comeInThisPageEnd()
        {
            // Hides the bar again at the end of the page transition.
            BarController.Instance.gameObject.SetActive(false);
        }

    }
}
