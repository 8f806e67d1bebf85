/*
 * Shows one location panel in a level-select plane. SetContent fills it from a level description
 * and the saved level records, and picks one of two states: a locked state with a coin price and a
 * buy button, or an unlocked state that shows progress or completion time and starts the level on
 * click. The isPanelAvalible and isClickEnable setters keep the info text and the item's down, up
 * and click handlers matched to that state, and OnEnable and OnDisable reapply it. Buying charges
 * coins, stores the level as purchased, saves and syncs, then switches the panel to unlocked in
 * place. SetCandy separately shows up to as many candy sprites as are assigned.
 */
using System;
using RC;
using UnityEngine;

namespace TORDATOR
{
    [AddComponentMenu("TORDATOR/Planets/PlanetsPlane")]
    [RequireComponent(typeof(tk2dUIItem))]
    public class PlanetsPlane : RC2StandartPlane
    {
        [SerializeField, Header("PlaneNormalLevel")]
        private tk2dSprite iconSprite;
        [SerializeField]
        private ShadowTextMesh infoText;
        [SerializeField]
        private RC.UI.SimpleBtn buyButton;
        [SerializeField]
        private ShadowTextMesh buttonText;
        [SerializeField]
        private UnityEngine.Events.UnityEvent reset;

        [SerializeField, Header("Candy")]
        private GameObject candyBackround;
        [SerializeField]
        private GameObject candyContainter;
        [SerializeField]
        private GameObject[] candySprites;
        [SerializeField]
        private Vector2[] candyOffset;

        public override float Border
        {
            get
            {
                return border;
            }
        }

        private int missionId;
        private int cost;
        private RC.CoreDataShop.PartType[] excludeParts;
        private bool isClickEnableCache;
        /// <summary>
        /// Starts true, so a panel that has not yet received content accepts clicks once it is
        /// enabled.
        /// </summary>
        private bool isPanelAvalibleCache = true;
        /// <summary>
        /// Setting it also shows or hides the info text and turns click handling on or off, so
        /// locked panels hide their info text and ignore clicks.
        /// </summary>
        private bool isPanelAvalible
        {
            get
            {
                return isPanelAvalibleCache;
            }
            set
            {
                infoText.gameObject.SetActive(value);
                isPanelAvalibleCache = value;
                isClickEnable = value;
            }

        }

        /// <summary>
        /// Write-only. The equality check means repeated sets never subscribe the same handlers
        /// twice, so the handlers are attached at most once at a time.
        /// </summary>
        private bool isClickEnable
        {
            set
            {
                if (isClickEnableCache == value)
                {
                    return;
                }
                isClickEnableCache = value;
                if (isClickEnableCache)
                {
                    item.OnDown += onDown.Invoke;
                    item.OnUp += onUp.Invoke;
                    item.OnClick += clickPanel;
                }
                else
                {
                    item.OnDown -= onDown.Invoke;
                    item.OnUp -= onUp.Invoke;
                    item.OnClick -= clickPanel;
                }

            }
        }

        /// <summary>
        /// Clicks are restored only for unlocked panels. The buy button is subscribed either way,
        /// since SetContent hides it on unlocked panels.
        /// </summary>
        protected override void OnEnable()
        {
            if (isPanelAvalibleCache)
            {
                isClickEnable = true;
            }
            buyButton.OnButtonClick += buyButtonClick;
        }

        protected override void OnDisable()
        {
            // Locked panels already have click handling off, so only unlocked ones need
            // unsubscribing here.
            if (isPanelAvalibleCache)
            {
                isClickEnable = false;
            }
            buyButton.OnButtonClick -= buyButtonClick;
        }

        public void SetContent(RC.Level.LevelInfo level)
        {
            // The level name's enum value serves as the mission id. It keys the saved level
            // records and builds the sprite names, e.g. id 3 gives background_3 and planet_3.
            missionId = (int)level.LevelName;
            excludeParts = level.ExcludeParts;
            backgroundSprite.SetSprite("background_" + missionId);
            iconSprite.SetSprite("planet_" + missionId);

            // A level with no saved record keeps the defaults below: not purchased, not complete,
            // zero record and a max length of float.MaxValue, which later shows as 0 percent.
            bool wasBuying = CoreData.AllLevel.ContainsKey(missionId);
            bool purchased = false;
            bool wasComplete = false;
            double recordTime = 0;
            float record = 0;
            float maxLength = float.MaxValue;
            if (wasBuying)
            {
                LevelData thisLevel = CoreData.AllLevel[missionId];
                purchased = thisLevel.Purchased;
                wasComplete = thisLevel.WasComplete;
                record = thisLevel.RecordMileage;
                maxLength = thisLevel.MaxLenght;
                // The completion time shown is the last entry of RecordTimePoint. With no entries
                // it stays 0.
                if (thisLevel.RecordTimePoint.Count > 0)
                {
                    recordTime = thisLevel.RecordTimePoint[thisLevel.RecordTimePoint.Count - 1];
                }

                // A record within 0.01 of the max length counts as finished, and the flag is
                // written back to the saved record, e.g. record 499.995 with max 500 marks the
                // level complete. Both values must be positive, so a zero record against a zero
                // length does not qualify.
                if (!wasComplete && Math.Abs(maxLength - record) < 0.01f && record > 0 && maxLength > 0)
                {
                    thisLevel.WasComplete = wasComplete = true;
                }
                Debug.Log("RC BtnMission: current level " + level.LevelName + " was loaded; MaxLength - " + maxLength + " recordMileage - " + record);
            }

            // Free levels are always treated as purchased, whatever the saved record says.
            cost = level.Cost;
            if (cost == 0)
            {
                purchased = true;
            }

            if (purchased)
            {
                buyButton.gameObject.SetActive(false);
                isPanelAvalible = true;
                if (wasComplete)
                {
                    setCompleteText(recordTime);
                }
                else
                {
                    setRecordText(record, maxLength);
                }
            }
            else
            {
                isPanelAvalible = false;
                buyButton.gameObject.SetActive(true);
                // A 25 percent location discount truncates the price, e.g. 999 becomes (int)749.25
                // = 749. Because the field is overwritten, buyButtonClick later charges the
                // discounted amount.
                if (RC.GameEventsData.SomeGameEventIsActive)
                {
                    var _event = RC.GameEventsData.ActiveGameEvent;
                    if (_event.CurrentEventTarget == RC.DataItem.GameEvent.EventTarget.Location)
                    {
                        if (_event.CurrentEventType == RC.DataItem.GameEvent.EventType.Discount25)
                        {
                            cost = (int)(cost * .75f);
                        }
                    }
                }
                buttonText.setText(TextFormatter.FormatNumber(cost) + TextPresets.COINS);
            }
        }

        public void SetCandy(int candy)
        {
            if (candy <= 0)
            {
                candyBackround.SetActive(false);
                candyContainter.SetActive(false);
                return;
            }

            candyBackround.SetActive(true);
            candyContainter.SetActive(true);

            // Capping keeps both loops and the candyOffset lookup in range, e.g. 5 candies with 3
            // sprites shows all 3 and uses candyOffset[2].
            candy = Mathf.Min(candy, candySprites.Length);

            for (int i = 0; i < candy; i++)
            {
                candySprites[i].SetActive(true);
            }
            for (int i = candy; i < candySprites.Length; i++)
            {
                candySprites[i].SetActive(false);
            }

            // candyOffset is indexed by shown count minus one, so it needs one entry per possible
            // count. Only x and y come from it; the container keeps its own depth.
            Vector3 pos = candyOffset[candy - 1];
            pos.z = candyContainter.transform.localPosition.z;
            candyContainter.transform.localPosition = pos;
        }

        public override void OnEnter()
        {
            openCloseAnimation.Open();
        }

        public override void OnExit()
        {
            openCloseAnimation.Close();
        }

        /// <summary>
        /// Forwards to the serialized reset event, so what gets reset depends on the listeners set
        /// in the inspector.
        /// </summary>
        public void Reset()
        {
            reset.Invoke();
        }

        /// <summary>
        /// Starts the level in normal mode. The mission id and excluded parts are set as the
        /// current level before the scene switch.
        /// </summary>
        private void clickPanel()
        {
            RC.AudioManager.PlayFx(RC.AudioManager.ClipNameID.Click_base);
            RC.CoreData.gameMode = RC.CoreData.GameModes.Normal;
            RC2Utill.SetCurrentLevelByMissionId(missionId, excludeParts);
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
        }

        /// <summary>
        /// Charges the cost stored by SetContent, discounted if a discount applied. On success the
        /// saved record is replaced or created as purchased, which drops any earlier record values,
        /// and setRecordText(0, 1) shows 0 percent and 0m.
        /// </summary>
        private void buyButtonClick(object obj)
        {
            if (RC.Currency.CurrencyManager.CanBuy(cost, RC.Currency.CurrencyType.COINS))
            {
                RC.Currency.CurrencyManager.Buy(cost, RC.Currency.CurrencyType.COINS, RC.Currency.CurrencyManager.REASON_OF_CHANGE.buy_location);

                isPanelAvalible = true;
                buyButton.gameObject.SetActive(false);
                if (CoreData.AllLevel.ContainsKey(missionId))
                {
                    CoreData.AllLevel[missionId] = new LevelData(missionId, true);
                }
                else
                {
                    CoreData.AllLevel.Add(missionId, new LevelData(missionId, true));
                }
                setRecordText(0, 1);

                // Saving and syncing happen after the in-memory record is written, so the saved
                // data includes the purchase.
                RC.CoreDataSaver.SaveLevelByID(missionId);
                RC.CoreData.MainData.SeqBuyLocation++;
                RC.SyncManager.SendDataToSrv();
                return;
            }

            // With too few coins, the message box receives the price.
            RC.UI.MessageBox.instance.showMessageBox(cost);
        }

        /// <summary>
        /// Builds two lines: the completed label, then the formatted record time substituted into
        /// the time preset. Each line has its own inline color prefix.
        /// </summary>
        private void setCompleteText(double recordTime)
        {
            Debug.Log("RC BtnSimpleMission: recordtime " + recordTime);
            infoText.setText(
                "^C33FF00FF" + TextPresets.Get(TextPresets.COMPLETED) + "\n"
                + "^CFFFFFFFF" + TextPresets.Get(TextPresets.TIME_N).Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(recordTime)));
        }

        /// <summary>
        /// The percent is record over max length, truncated, e.g. 250 of 1000 gives 25. A zero max
        /// length becomes float.MaxValue, so it shows 0 instead of dividing by zero. The record
        /// follows in whole meters.
        /// </summary>
        private void setRecordText(float record, float maxLenght = 1)
        {
            if (maxLenght == 0)
            {
                maxLenght = float.MaxValue;
            }
            int perecent =(int)(record / maxLenght * 100);
            infoText.setText(TextPresets.Get(TextPresets.PROGRESS_N_PERSENT).Replace(TextPresets.NUM, perecent.ToString()) +
                " (" + (int)record + "m)");
        }
    }

    /// <summary>
    /// Adds a candy count to the RC level description. SetContent names the RC type in full because
    /// this class shares its short name.
    /// </summary>
    [Serializable]
    class LevelInfo : RC.Level.LevelInfo
    {
        [SerializeField]
        public int numberOfCandy;
    }
}
