/*
 * Shows a Halloween tournament page with the top three scores, the player's own place with its
 * neighbours, and a countdown to the event's end. The Status setter is a small state machine that
 * drives it. Wait hooks RC.HalloweenActivityManager's load events and requests data, Available
 * copies the loaded data into pooled LeaderboardLine rows, and Unavailable opens the shared
 * RC.UnavailableScreen over this page. A Game Center connection or the application becoming active
 * retries from Unavailable. createLines must run before any status change, because hideInfo and
 * updateInfo index the lines array, so Awake queues it at first priority and UpdateContent at
 * last.
 */
using System;
using TORDATOR;
using UnityEngine;

public class HalloweenLeaderboard :MonoBehaviour{
   
    /// <summary>
    /// Number of top rows. The line pool holds twice this, which leaves three rows for the player's
    /// place and its two neighbours.
    /// </summary>
    private const int DEFAULT_COUNT_OF_LEADERS = 3;

    [SerializeField]
    private Page page;

    [SerializeField]
    private LeaderboardLine prefab;

    [SerializeField]
    private float spaceBetweenLines;

    [SerializeField]
    private tk2dTextMesh timerText;

    [Header("For localization")]
    [SerializeField]
    private ShadowTextMesh top3RewardText;

    [SerializeField]
    private ShadowTextMesh top1000RewardText;
    

    public enum HalloweenLeaderboardStatus
    {
        Start, Wait, Unavailable, Available
    }

    private LeaderboardLine[] lines;

    private bool updateTimer = true;
    private int countOfLeaders;
    private int countOfUsedLines;

    private float realTime;

    private RC.HalloweenTournament data;
    /// <summary>
    /// Backing field for Status. It starts at Start, the enum's default value.
    /// </summary>
    private HalloweenLeaderboardStatus statusCache;

    public HalloweenLeaderboardStatus Status
    {
        get { return statusCache; }
        private set
        {
            // Assigning the current status again does nothing, so calling UpdateContent while
            // already waiting sends no second request.
            if (statusCache == value) {
                return;
            }
            var oldStat = statusCache;
            // Leaving Wait detaches the load handlers, so a late load result cannot switch the
            // status again.
            switch (statusCache) {
                case HalloweenLeaderboardStatus.Wait:
                    RC.HalloweenActivityManager.DataLoaded -= WaitAction;
                    RC.HalloweenActivityManager.DataLoadFailed -= WaitFailedAction;
                    break;
            }
            statusCache = value;
            // Unity's overloaded equality is true once this component is destroyed, so the steps
            // below, which touch its GameObject, are skipped then.
            if (this == null) {
                return;
            }
            switch (value) {
                case HalloweenLeaderboardStatus.Wait:
                    RC.UnavailableScreen.Close();
                    // Clearing data also makes OnEnable's balance check refresh again if no load
                    // has succeeded yet.
                    data = null;
                    hideInfo();
                    RC.HalloweenActivityManager.DataLoaded += WaitAction;
                    RC.HalloweenActivityManager.DataLoadFailed += WaitFailedAction;
                    if (RC.SDK.GameCenterManager.WasInit&&
                        RC.CoreData.EventActive("Halloween2016")) {
                        RC.HalloweenActivityManager.GetTournamentData();
                    } else {
                        // This is a recursive set. Because statusCache is already Wait, the inner
                        // call unhooks the handlers added just above.
                        Status = HalloweenLeaderboardStatus.Unavailable;
                    }
                    break;
                case HalloweenLeaderboardStatus.Available:
                    RC.UnavailableScreen.Close();
                    // Available is only reached from WaitAction after DataLoaded, so the manager's
                    // loaded data is read here.
                    data = RC.HalloweenActivityManager.Instance.HalloweenTournamentData;
                    updateInfo();
                    break;
                case HalloweenLeaderboardStatus.Unavailable:
                    // The screen gets parented to this object, so it is opened only while this
                    // page is active.
                    if (gameObject.activeSelf) {
                        RC.UnavailableScreen.Open(this);
                    }
                    break;
                default:
                    // Reached when the target is Start, which is only the initial value.
                    Debug.LogError("Not expected transition from " + oldStat + " to " + value);
                    break;
            }
        }
    }

    void Awake()
    {
        // Starts hidden. By the time the page shows it and OnEnable runs, the lines have been
        // built.
        gameObject.SetActive(false);
        page.OnComeInStart = inComeInStart;
        page.OnGoOutStart = onGoOutStart;
        TORDATOR.SequenceInitializer.AddInitialization(TORDATOR.SequenceInitializer.Priority.first, "HalloweenLeaderboard.Awake() creatLines", createLines);
        TORDATOR.SequenceInitializer.AddInitialization(TORDATOR.SequenceInitializer.Priority.last, "HalloweenLeaderboard.Awake() UpdateContent", UpdateContent);
    }

    void OnEnable()
    {
        RC.SDK.GameCenterSDK.ConnectWasSuccess += GCWasConnectedAction;
        RC.GlobalTimeCounter.OnApplicationActive += onApplicationActive;
        // Both reward labels get the reward preset text up to its last colon.
        var reward = TextPresets.Get(TextPresets.REWARD);
        var stopPoint = reward.LastIndexOf(':');
        reward = reward.Substring(0,stopPoint);
        top3RewardText.setText(reward);
        top1000RewardText.setText(reward);

        int newBalance = RC.Currency.CurrencyManager.GetCurrency(RC.Currency.CurrencyType.CANDY).GetBalance();
        // -1 marks that no player result is cached, so unless the balance is also -1 the check
        // below forces a refresh.
        int oldBalance = -1;
        if (data != null && data.Position_My != null) {
            oldBalance = data.Position_My.Result;
        }

        // Refreshes on first show, after a failure, or when the candy balance no longer matches
        // the player's result in the cached data.
        if (Status == HalloweenLeaderboardStatus.Start ||
            Status == HalloweenLeaderboardStatus.Unavailable ||
            newBalance != oldBalance) {
            UpdateContent();
        }

        if (updateTimer) {
            updateRealTimeLeft();
        }
    }

    void Update()
    {
        if (!updateTimer) {
            return;
        }
        
        // deltaTime accumulates until a full second has passed. The timer is then redrawn and one
        // second is subtracted, keeping the remainder, so 1.03 leaves 0.03.
        if (realTime >= 1) {
            updateRealTimeLeft();
            realTime--;
        }
        else {
            realTime += Time.deltaTime;
        }
    }

    void OnDisable()
    {
        RC.SDK.GameCenterSDK.ConnectWasSuccess -= GCWasConnectedAction;
        RC.GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
    }

    private void hideInfo()
    {
        foreach (var line in lines)
        {
            // Restores the default color so a previously highlighted player row does not stay
            // green.
            line.SetColor(Color.white);
            line.gameObject.SetActive(false);
        }
    }

    private void updateInfo()
    {
        updateLeaders();
        updateUserPlace();
    }

    private void updateLeaders()
    {
        // With fewer than three leaders the remaining top rows stay hidden. countOfUsedLines then
        // points to the first free row for addBorderPosition.
        countOfLeaders = Mathf.Min(data.Leaders.Count, DEFAULT_COUNT_OF_LEADERS);
        countOfUsedLines = countOfLeaders;
        for (int i = 0; i < countOfLeaders; i++)
        {
            lines[i].SetText(i + 1, data.Leaders[i].Name, data.Leaders[i].Result.ToString()).gameObject.SetActive(true);
        }
    }

    private void updateUserPlace()
    {
        // Without Game Center initialised, only the top rows are shown.
        if (!RC.SDK.GameCenterManager.WasInit || data == null)
        {
            return;
        }

        // Stays -1 when there is no Position_My. The neighbour places -2 and 0 then fall at or
        // below countOfLeaders and are skipped.
        int myPositiom = -1;
        LeaderboardLine myLine = null;

        if (data.Position_My != null)
        {
            myPositiom = data.Position_My.Position;
        }
        if (data.Position_Down != null)
        {
            addBorderPosition(myPositiom - 1, data.Position_Down.Name, data.Position_Down.Result);
        }
        if (data.Position_My != null) {
            myLine = addBorderPosition(myPositiom, data.Position_My.Name, data.Position_My.Result);
        }
        if (data.Position_Up != null)
        {
            addBorderPosition(myPositiom + 1, data.Position_Up.Name, data.Position_Up.Result);
        }

        // A player inside the top rows gets no extra row. Place 2, for example, highlights
        // lines[1].
        if (myLine == null && myPositiom >= 1 && myPositiom <= countOfLeaders) {
            myLine = lines[myPositiom - 1];
        }

        if (myLine != null)
        {
            myLine.SetColor(ColorPresets.LIGHT_GREEN);
        }
    }

    private void updateRealTimeLeft() {
        float timeLeft = (float)(RC.CoreDataShop.Halloween2016EventItem.EndTime - DateTime.UtcNow).TotalSeconds;
        // updateTimer turns false on expiry, so the event lookup and the is-over offer run once.
        if (timeLeft <= 0f) {
            timerText.gameObject.SetActive(false);
            updateTimer = false;
            RC.CoreData.FindSpecialEvent();
            RC.UI.HalloweenIsOverOffer.ShowHalloweenIsOverOffer();
            return;
        }
        timerText.text = TextPresets.Get(TextPresets.EndIn) + TextFormatter.FormatTimeHhmmss(timeLeft);
    }

    private LeaderboardLine addBorderPosition(int position, string name, int result)
    {
        // Places already shown in the top rows are not repeated. A neighbour at place 3 with three
        // leaders is skipped.
        if (position <= countOfLeaders) {
            return null;
        }
        if (name == null) {
            return null;
        }
        // Takes the next free row after the leaders. At most three calls follow updateLeaders,
        // which fits the six-row pool.
        var line = lines[countOfUsedLines];
        line.SetText(position, name, result.ToString()).gameObject.SetActive(true);
        countOfUsedLines++;
        return line;
    }

    private void createLines()
    {
        // Six rows: the prefab itself plus five copies under the same parent, stacked
        // spaceBetweenLines apart going down.
        lines = new LeaderboardLine[DEFAULT_COUNT_OF_LEADERS * 2];
        lines[0] = prefab;
        for (int i1 = 1; i1 < lines.Length; i1++)
        {
            lines[i1] = prefab.CopyToSameParent();
        }
        for (var i = 0; i < lines.Length; i++)
        {
            // SetPosition also activates each row. hideInfo hides them again before the first
            // fill.
            lines[i].SetPosition(i * spaceBetweenLines);
        }
    }

    private void inComeInStart()
    {
        BarController.Show(this);
        KTplayButtonController.Show(this);
    }

    private void onGoOutStart()
    {
        // The unavailable screen is parented to this page, so it is closed as the page starts
        // leaving.
        RC.UnavailableScreen.Close();
    }

    private void WaitAction()
    {
        Status = HalloweenLeaderboardStatus.Available;
    }

    private void WaitFailedAction()
    {
        Status = HalloweenLeaderboardStatus.Unavailable;
    }

    private void GCWasConnectedAction()
    {
        // A retry happens only once Game Center is initialised, because Wait would otherwise fall
        // straight back to Unavailable.
        if (Status == HalloweenLeaderboardStatus.Unavailable &&
            RC.SDK.GameCenterManager.WasInit) {
            Status = HalloweenLeaderboardStatus.Wait;
        }
    }

    private void onApplicationActive(int stat)
    {
        // Only a positive stat from the time counter triggers a retry.
        if (Status == HalloweenLeaderboardStatus.Unavailable && stat > 0) {
            Status = HalloweenLeaderboardStatus.Wait;
        }
    }

    public void UpdateContent()
    {
        // Public refresh entry, also queued in Awake. It has no effect while already waiting.
        Status = HalloweenLeaderboardStatus.Wait;
    }
}
