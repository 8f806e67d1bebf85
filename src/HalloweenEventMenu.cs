/*
 * Shows the Halloween event screen for the player's current part challenge. It has three states: a
 * locked view with candy progress toward the challenge cost, a playable view with a play button,
 * or an all-complete panel. On enable it subscribes to clicks and candy balance changes, re-picks
 * the challenge and state, refreshes the countdown to the event end and opens a pending reward
 * splash. The challenge comes from a saved PlayerPrefs index if present, otherwise from the first
 * challenge whose part the player owns none of. Update then refreshes the countdown about once per
 * second until the event ends.
 */
using RC;
using RC.Currency;
using RC.Level;
using RC.RoverPart;
using RC.UI;
using TORDATOR;
using System;
using UnityEngine;

public class HalloweenEventMenu : MonoBehaviour
{
    [SerializeField] private Page page;

    [SerializeField]                private SimpleBtn leaderBoardBtn;
    [SerializeField]                private GameObject giftBtn;
    [SerializeField]                private tk2dUIItem infoBoxContainer;

    [Header("Challenge. Not complete")]
    [SerializeField]                private GameObject notComplateContainer;
    [SerializeField]                private ShadowTextMesh titleText;
    [SerializeField]                private tk2dTextMesh timerText;
    [SerializeField]                private ShadowTextMesh infoText;
    [SerializeField]                private tk2dBaseSprite partIcon;
    [SerializeField]                private GameObject progressContainer;
    [SerializeField] private float    widthOfTitleText = 6;
    [SerializeField] private tk2dTextMesh progressText;
    [SerializeField] private tk2dBaseSprite candyIcon;
    [SerializeField]                private tk2dClippedSprite progressBar;
    [SerializeField]                private SimpleBtn playBtn;

    [Header("Challenge. All complete")]
    [SerializeField]                private GameObject allComplateContainer;

    /// <summary>
    /// The setter first resets every widget to a baseline: play button and progress hidden,
    /// not-complete panel shown, info box click off. The switch then turns on only what the new
    /// state needs, so no widget from the previous state stays visible.
    /// </summary>
    private ChallengeStatus    status
        {
            get { return statusCache; }
            set
            {
                statusCache = value;

                playBtn.gameObject.SetActive(false);
                progressContainer.gameObject.SetActive(false);

                notComplateContainer.SetActive(true);
                allComplateContainer.SetActive(false);

                infoBoxContainer.enabled = false;

                switch (value)
                {
                    case ChallengeStatus.Lock:
                        {
                            // The info box reacts to clicks only in the locked state, where it
                            // opens the candy offer splash.
                            infoBoxContainer.enabled = true;

                            progressContainer.gameObject.SetActive(true);
                            updateIcone();

                            // The cast to float avoids integer division, which would give 0 for
                            // any partial progress. Example: balance 30 and cost 120 give scale
                            // 0.25, so the bar is clipped to a quarter of its width and the text
                            // reads "30/120".
                            float scale = (float) balance / cost;
                            progressBar.clipTopRight = new Vector2(scale, 1);
                            progressText.text = balance +"/"+ cost;
                            candyIcon.PositionIconAndText(progressText, RC2Utill.Anchor.Middle,0 ,true);

                            infoText.setText(TextPresets.Get(TextPresets.HALLOWEEN2016_COLLECT_MORE_CANDIES));
                            setTitle();
                        }
                        break;
                    case ChallengeStatus.Play:
                        {
                            playBtn.gameObject.SetActive(true);
                            updateIcone();

                            infoText.setText(TextPresets.Get(TextPresets.HALLOWEEN2016_BEAT_THE_LEVEL));
                            setTitle();
                        }
                        break;
                    case ChallengeStatus.AllComplete:
                        {
                            notComplateContainer.SetActive(false);
                            allComplateContainer.SetActive(true);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    /// <summary>
    /// Backing value for status. Only the setter updates the UI, so writing this field directly
    /// would leave the view stale.
    /// </summary>
    private ChallengeStatus statusCache;

    /// <summary>
    /// Both markers are -1. NOT_INIT marks fields before the first lookup and NOT_FOUND marks that
    /// no challenge remains, so a test against either matches both.
    /// </summary>
    private const int NOT_INIT = -1;
    private const int NOT_FOUND = -1;

    private int      partId          = NOT_INIT;
    private int      challengeIndex  = NOT_INIT;
    private int      cost            = NOT_INIT;

    private int      balance;
    /// <summary>
    /// Starts true and is cleared once the event end time has passed. After that, neither Update
    /// nor OnEnable refreshes the countdown again.
    /// </summary>
    private bool     updateTimer     = true;
    /// <summary>
    /// True when a challenge index is saved in PlayerPrefs, meaning a won part is still waiting to
    /// be granted.
    /// </summary>
    private bool     canGiveGift;
    /// <summary>
    /// Collects frame time so the countdown text is rebuilt about once per second instead of every
    /// frame.
    /// </summary>
    private float    realTime;

    private void Awake()
    {
        gameObject.SetActive(false);
        // The page's come-in start callback shows the top bar and the KT play button for this
        // menu.
        page.OnComeInStart    = comeInThisPage;
    }

    private void OnEnable()
    {
        leaderBoardBtn.OnButtonClick += leaderBoardBtnClick;
        playBtn.OnButtonClick        += playBtnClick;
        infoBoxContainer.OnClick     += infoBoxContainerClick;
        // Recomputing on every candy balance change lets the menu switch from Lock to Play as soon
        // as enough candy is collected. updateStatus runs before tryGiveGift so that canGiveGift
        // and partId are current when the gift splash is set up.
        CurrencyManager.GetCurrency(CurrencyType.CANDY).onBalanceChange += updateStatus;
        updateStatus();
        if(updateTimer)
            updateRealTimeLeft();
        tryGiveGift();
    }

    private void Update()
    {
        if(!updateTimer)
            return;
        // Subtracting 1 instead of resetting to 0 keeps the leftover fraction. Example: with 0.4
        // left over, the next refresh comes after about 0.6 more seconds, so refreshes stay about
        // a second apart.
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

    private void OnDisable()
    {
        leaderBoardBtn.OnButtonClick -= leaderBoardBtnClick;
        playBtn.OnButtonClick        -= playBtnClick;
        infoBoxContainer.OnClick     -= infoBoxContainerClick;
        CurrencyManager.GetCurrency(CurrencyType.CANDY).onBalanceChange -= updateStatus;
    }

    /// <summary>
    /// In the editor, draws two vertical one-unit lines. The first sits at the title's position and
    /// the second is widthOfTitleText further right, marking the width setTitle scales the title
    /// into.
    /// </summary>
    private void OnDrawGizmos()
    {
        Vector3 leftUp   = titleText.transform.position;
        leftUp.y        += 0.5f;
        Vector3 leftDown = leftUp + Vector3.down;
        Vector3 widthCur = Vector3.right * widthOfTitleText;
        Gizmos.DrawLine(leftUp, leftDown);
        Gizmos.DrawLine(leftUp + widthCur, leftDown + widthCur);
    }

    /// <summary>
    /// Status is chosen in this order. No challenge or an inactive event gives AllComplete.
    /// Otherwise, balance at or above cost with no pending gift gives Play, and anything else gives
    /// Lock. Example: cost 100 and balance 100 give Play, but with a saved challenge index they
    /// give Lock.
    /// </summary>
    private void updateStatus()
    {
        // Must run first because it sets cost, challengeIndex and canGiveGift, which the checks
        // below read.
        updateChallenge();
        balance = CurrencyManager.GetCurrency(CurrencyType.CANDY).GetBalance();

        bool eventActive = CoreData.EventActive("Halloween2016");
        if(challengeIndex == NOT_FOUND || !eventActive)
        {
            status = ChallengeStatus.AllComplete;
        }
        else
            if(balance >= cost && !canGiveGift)
                status = ChallengeStatus.Play;
            else
                status = ChallengeStatus.Lock;

        // During the event the leaderboard and gift buttons sit side by side at x = -2.5 and 2.5.
        // Otherwise the leaderboard is hidden and the gift button is centred at x = 0, with y and
        // z kept.
        if(eventActive)
        {
            leaderBoardBtn.gameObject.SetActive(true);
            Vector3 pos3D = giftBtn.transform.localPosition;
            pos3D.x = 2.5f;
            giftBtn.transform.localPosition = pos3D;
            pos3D.x = -2.5f;
            leaderBoardBtn.transform.localPosition = pos3D;
        }
        else
        {
            leaderBoardBtn.gameObject.SetActive(false);
            Vector3 pos3D = giftBtn.transform.localPosition;
            pos3D.x = 0;
            giftBtn.transform.localPosition = pos3D;
        }
    }

    /// <summary>
    /// A saved index takes priority. Otherwise challenges are scanned in array order and the first
    /// whose part count is zero is picked. Example: if the player owns the parts of challenges 0
    /// and 1 but not 2, index 2 is chosen and the title shows "3/N". If every part is owned, all
    /// three fields become NOT_FOUND.
    /// </summary>
    private void updateChallenge()
    {
        challengeIndex = PlayerPrefs.GetInt("Halloween2016ChallengeId", NOT_FOUND);
        // A saved key means a challenge was won and its part not yet granted. The saved index then
        // reads that challenge directly, without a scan.
        canGiveGift = challengeIndex != NOT_FOUND;

        if(canGiveGift)
        {
            CoreDataShop.Halloween2016Challenge challenge = CoreDataShop.Halloween2016Challenges[challengeIndex];
            partId                  = (int)challenge.part;
            cost                    = challenge.cost;
            return;
        }

        // The loop counter is the challengeIndex field itself, so whichever index returns from the
        // loop is kept as the current challenge.
        for(challengeIndex = 0; challengeIndex < CoreDataShop.Halloween2016Challenges.Length; ++challengeIndex)
        {
            CoreDataShop.Halloween2016Challenge challenge = CoreDataShop.Halloween2016Challenges[challengeIndex];
            if(GamePartData.GetCountOfPart(challenge.part) == 0)
            {
                partId              = (int)challenge.part;
                cost                = challenge.cost;
                return;
            }
        }

        challengeIndex = NOT_FOUND;
        partId = NOT_FOUND;
        cost = NOT_FOUND;
    }

    private void setTitle()
    {
        // Replaces the NUM placeholder with the one-based challenge position over the total, for
        // example index 0 of 5 gives "1/5". The text is scaled to fit widthOfTitleText.
        titleText.SetTextWithScaling(widthOfTitleText, TextPresets.Get(TextPresets.CHALLENGE_N).Replace(TextPresets.NUM, (challengeIndex + 1) + "/" + CoreDataShop.Halloween2016Challenges.Length));
    }

    /// <summary>
    /// The two Halloween wheel parts get a diagonal offset: the back wheel right and up, the front
    /// wheel left and up. Every other part is centred. Keeping the current z leaves the icon's
    /// depth unchanged, and partId doubles as the sprite id.
    /// </summary>
    private void updateIcone()
    {
        Vector3 positionForIcons;
        switch((CoreDataShop.PartType)partId)
        {
            case CoreDataShop.PartType.wheel_halloween_back:
                positionForIcons = new Vector3(0.6f, 0.6f);
                break;
            case CoreDataShop.PartType.wheel_halloween_front:
                positionForIcons = new Vector3(-0.6f, 0.6f);
                break;
            default:
                positionForIcons = Vector3.zero;
                break;
        }
        positionForIcons.z                      = partIcon.transform.localPosition.z;
        partIcon.transform.localPosition        = positionForIcons;
        partIcon.SetSprite(partId);
    }

    /// <summary>
    /// Counts down to the event EndTime using the device's UTC clock. When it reaches zero it hides
    /// the timer, stops further refreshes, refreshes event data and recomputes the status. It shows
    /// the event-over offer only if no gift is pending, because the gift's OK handler shows that
    /// offer itself.
    /// </summary>
    private void updateRealTimeLeft()
    {
        DateTime date       = DateTime.UtcNow;
        float totalSeconds  = (float)(CoreDataShop.Halloween2016EventItem.EndTime - date).TotalSeconds;
        if(totalSeconds <= 0)
        {
            timerText.gameObject.SetActive(false);
            updateTimer     = false;
            CoreData.FindSpecialEvent();
            updateStatus();
            if(!canGiveGift)
                HalloweenIsOverOffer.ShowHalloweenIsOverOffer();
        }
        else
        {
            timerText.text = TextPresets.Get(TextPresets.EndIn) + TextFormatter.FormatTimeHhmmss(totalSeconds);
        }        
    }

    /// <summary>
    /// The OK handler grants the part before deleting the saved key. It then calls updateStatus,
    /// whose updateChallenge no longer finds the saved index and skips the newly owned part when
    /// scanning.
    /// </summary>
    private void tryGiveGift()
    {
        if(!canGiveGift)
            return;
        SplashController.Instance.halloweenGift.SetSprite(partId).OnPressOk(delegate
            {
                GamePartData.AddNewPart((CoreDataShop.PartType) partId);
                PlayerPrefs.DeleteKey("Halloween2016ChallengeId");
                updateStatus();
                SplashController.Instance.halloweenGift.CloseSplash();
                HalloweenIsOverOffer.ShowHalloweenIsOverOffer();
            }).OpenSplash();
    }

#region //Events methods

    private void comeInThisPage()
    {
        // Shows the top bar and the KT play button for this menu as the page starts coming in.
        BarController.Show(this);
        KTplayButtonController.Show(this);
    }

    private void leaderBoardBtnClick(object obj)
    {
        PageController.MoveToPageFunc(Pages.Instance.HalloweenLeaderboard);
    }

    /// <summary>
    /// Sets special-event mode and the current challenge index on CoreData, then switches to the
    /// game scene. It also sets a new LevelParam as the current level with levelID 1 and zero
    /// records.
    /// </summary>
    private void playBtnClick(object obj)
    {
        CoreData.gameMode = CoreData.GameModes.SpecialEvent;
        CoreData.GameModes.SpecialEvent.ChallengeIndex = challengeIndex;
        SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game,this);

        var currentParams      = new LevelParam();
        CoreData.CurrentLevel  = currentParams;
        currentParams.levelID  = 1;
        currentParams.recordMileage    = 0;
        currentParams.recordFlightTime = 0;
        currentParams.userLevel        = 0;
    }

    private void infoBoxContainerClick()
    {
        // Reachable only in the Lock state, the only state that enables the info box.
        SplashController.Instance.getCandyOffer.OpenSplash();
    }

    #endregion

    private enum ChallengeStatus
    {
        Lock,
        Play,
        AllComplete,
    }
}
