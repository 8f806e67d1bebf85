/*
 * Base model for a timed special event in which the player collects loot items at world positions,
 * plus a small date-range helper. An event is set up by chaining init, the Set...Action methods
 * and AdvancedParameter, each of which returns the same instance. Found loot is kept in a
 * dictionary keyed by rounded-up position. That dictionary is loaded lazily from CoreDataLoader by
 * event name and saved through CoreDataSaver after each new find. When the found count reaches
 * SpecialLootNeeded, giveEventGift gives the cached gift, if there is one, and marks the event
 * completed. Subclasses override the loot target, the gift logic and the persistence hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC.DataItem
{
    public class SpecialEventItem
    {
        public string NotificationText = string.Empty;
        public bool IsAvalible;
        public string EventName;
        public int EventID;
        public int EventPrefix;
        public DateTime StartTime;
        public DateTime EndTime;
        public string LootName;
        public int SceneID;
        public int IconID;
        public string CongratulationsText;

        public Action<SpecialEventItem> OnSpecialEventTimerButtonClick;
        public Action<SpecialEventItem> BeforEventStart;
        public Action<SpecialEventItem, bool> OnEventComplete;
        public Action<SpecialEventItem> EventIsCompleted;

        /// <summary>
        /// Both handlers start as empty delegates, so they can be invoked without prior
        /// subscription.
        /// </summary>
        public System.EventHandler onEventInfoChange = delegate { };
        public System.EventHandler onEventComplete = delegate { };

        /// <summary>
        /// Null until first loaded; each reader here loads it first when it is null. Only the keys
        /// matter, and every value added in this class is true.
        /// </summary>
        protected Dictionary<string, bool> specialLootsID;
        protected Gift giftCached;


        /// <summary>
        /// Replaces any action set by SetTimerButtonClickAction. The lambda captures win, so a
        /// click reads that object's current fields.
        /// </summary>
        public virtual SpecialEventItem SetInformationWnd(InformationWindow win)
        {
            OnSpecialEventTimerButtonClick = (SpecialEventItem specialEventItem) =>
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashSpecialEventInfo);
                SplashController.Instance.splashSpecialEventInfo.SetContent(specialEventItem, win.BackgroundSpriteID, win.HeadText, win.AnnotationText);
            };

            return this;
        }

        public class InformationWindow
        {
            public string HeadText;
            public string AnnotationText;
            public int BackgroundSpriteID;

            public InformationWindow(string headText, string annotationText, int backgroundSpriteID)
            {
                this.HeadText = headText;
                this.AnnotationText = annotationText;
                this.BackgroundSpriteID = backgroundSpriteID;
            }
        }


        /// <summary>
        /// init sets this to -1 and this class never changes it, so a meaningful target needs a
        /// subclass override of SpecialLootNeeded.
        /// </summary>
        private int specialLootNeeded;
        public virtual int SpecialLootNeeded
        {
            get
            {
                return specialLootNeeded;
            }
        }

        public int SpecialLootsFounded
        {
            get
            {
                if (specialLootsID == null)
                    loadFoundedSpecialLoots();

                // Clamped to the needed count; with the base value of -1, the result is -1 even
                // when loot has been found.
                return Math.Min(specialLootsID.Count, SpecialLootNeeded);
            }
        }

        public virtual Gift EventGift
        {
            get
            {
                return giftCached;
            }
        }

        /// <summary>
        /// Resets every optional field, so AdvancedParameter and the action setters must be called
        /// after init or their values are lost.
        /// </summary>
        public virtual SpecialEventItem init(string eventName, int iconID, DateTime startTime, DateTime endTime, string notificationText = null, string congratulationsText = null)
        {
            StartTime = startTime;
            EndTime = endTime;
            EventName = eventName;
            IconID = iconID;

            // Null texts become empty strings, so readers never see null here.
            NotificationText = notificationText == null ? string.Empty : notificationText;
            CongratulationsText = congratulationsText == null ? string.Empty : congratulationsText;

            // -1 marks unset values, both here and in the ID fields below.
            specialLootNeeded = -1;

            EventID = -1;
            EventPrefix = -1;
            SceneID = -1;
            LootName = string.Empty;
            // Clearing the cached gift means a gift passed to AdvancedParameter before init is
            // dropped.
            giftCached = null;

            return this;
        }

        /// <summary>
        /// Задает действие, которое происходит после нажатия кнопки со спешиел эвентом.
        /// </summary>
        public virtual SpecialEventItem SetTimerButtonClickAction(Action<SpecialEventItem> OnSpecialEventTimerButtonClick)
        {
            this.OnSpecialEventTimerButtonClick = OnSpecialEventTimerButtonClick;
            return this;
        }

        /// <summary>
        /// Задает действие, происходящее по завершению работы евента.
        /// </summary>
        public virtual SpecialEventItem SetOnEventCompleteAction(Action<SpecialEventItem, bool> OnEventCompleted)
        {
            OnEventComplete = OnEventCompleted;
            return this;
        }

        public virtual SpecialEventItem SetBeforEventStartAction(Action<SpecialEventItem> BeforEventStart)
        {
            this.BeforEventStart = BeforEventStart;
            return this;
        }

        public virtual SpecialEventItem SetEventIsCompletedAction(Action<SpecialEventItem> EventIsCompleted)
        {
            this.EventIsCompleted = EventIsCompleted;
            return this;
        }

        /// <summary>
        /// При надобности задает расширенные параметры.
        /// </summary>
        public SpecialEventItem AdvancedParameter(int eventID, int eventPrefix, int sceneID, string lootName, Gift eventGift)
        {
            EventID = eventID;
            EventPrefix = eventPrefix;
            SceneID = sceneID;
            LootName = lootName;
            // The gift given later by giveEventGift comes from here; without this call, completion
            // records the event but gives nothing.
            giftCached = eventGift;

            return this;
        }

        public virtual void SetEventCompleted()
        {
            setEventCompleted();
        }
        public virtual void SetLootFounded(Vector3 positionOfLoot)
        {
            // Lazy load, so a find before any other access still merges with the stored loot.
            if (specialLootsID == null)
                loadFoundedSpecialLoots();

            var lootID = getLootID(positionOfLoot);

            // A repeat find of the same rounded position neither adds an entry nor triggers a
            // save.
            if (!specialLootsID.ContainsKey(lootID))
            {
                specialLootsID.Add(lootID, true);
                saveFoundedSpecialLoots();
            }

            // Checked on repeat finds too, so once the target is reached, every further call runs
            // giveEventGift again.
            if (SpecialLootsFounded >= SpecialLootNeeded)
                giveEventGift();
        }

        public bool LootWasFounded(Vector3 positionOfLoot)
        {
            if (specialLootsID == null)
                loadFoundedSpecialLoots();

            var lootID = getLootID(positionOfLoot);

            return specialLootsID.ContainsKey(lootID);
        }

        public virtual void UpdateEventInfo()
        {

        }

        public virtual bool GiftAvailable()
        {
            return false;
        }

        protected virtual void loadFoundedSpecialLoots()
        {
            // Replaces the in-memory set with whatever is stored under this event name.
            specialLootsID = CoreDataLoader.GetLootsByEventName(EventName);
        }

        protected virtual void saveFoundedSpecialLoots()
        {
            // Writes the whole dictionary under the event name after every new find.
            CoreDataSaver.SetLootsByEventName(EventName, specialLootsID);
        }

        protected virtual void giveEventGift()
        {
            // Without a cached gift, the event is still marked completed below.
            if (EventGift != null)
                EventGift.GiveGift();

            setEventCompleted();
        }

        protected virtual string getLootID(Vector3 postionOfLoot)
        {
            // Each coordinate is rounded up to an int, so positions in the same unit cell share an
            // ID; for example, (1.2, -0.7, 3.0) becomes "2/0/3".
            return Mathf.CeilToInt(postionOfLoot.x).ToString() + "/"
                    + Mathf.CeilToInt(postionOfLoot.y).ToString() + "/"
                    + Mathf.CeilToInt(postionOfLoot.z).ToString();
        }

        private void setEventCompleted()
        {
            // Removes the per-event PlayerPrefs entry named by the prefix plus the event name,
            // then records the event as completed.
            PlayerPrefs.DeleteKey("SpecialEvent_" + EventName);
            CoreDataSaver.SetCompletedEvent(EventName);
        }
    }

    /// <summary>
    /// Closed interval of moments; both ends count as inside.
    /// </summary>
    public class DateRange
    {
        private DateTime startDate;
        private DateTime endDate;

        public DateRange(DateTime startDate, DateTime endDate)
        {
            this.startDate = startDate;
            this.endDate = endDate;
        }
        public DateRange(DateTime startDate, int dayCount)
            : this(startDate.Date, startDate.Date.AddDays(dayCount).AddMilliseconds(-1)) { }

        public bool ConstainsDate(DateTime lookingDate)
        {
            // CompareTo compares ticks only, so DateTimeKind is ignored when the range and the
            // looked-up date differ in kind.
            return startDate.CompareTo(lookingDate) <= 0 && endDate.CompareTo(lookingDate) >= 0;
        }
    }
}
