/*
 * Christmas variant of a special event that pays tokens for each loot find and, at completion,
 * turns the whole token balance into a coin gift. Found loot counts only for the current day. When
 * the stored last join date is today, loadFoundedSpecialLoots reloads the saved set. When that
 * date is earlier, it starts an empty set. When it is later than today, it starts an empty set and
 * blocks the event. The loot target comes from AvailableLootAtPeriod, falling back to 10 outside
 * every range. UpdateEventInfo runs the reload at most once per calendar day.
 */
using RC.Currency;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC.DataItem
{
    public class ChristmasSpecialEventItem : SpecialEventItem
    {
        /// <summary>
        /// Set when the stored last join date is after today, and cleared again on every reload;
        /// while it is set, SpecialLootNeeded returns 0.
        /// </summary>
        private bool timeTravelDetected = false;
        public CurrencyItem AwardForLoot = new CurrencyItem(1, CurrencyType.TOKENS);
        public Dictionary<DateRange, int> AvailableLootAtPeriod = new Dictionary<DateRange, int>();

        /// <summary>
        /// Day of the last reload; starting at MinValue means the first UpdateEventInfo call always
        /// reloads.
        /// </summary>
        private DateTime lastUpdateDate = DateTime.MinValue;

        public override int SpecialLootNeeded
        {
            get
            {
                if (timeTravelDetected)
                    return 0;

                var currentDate = DateTime.Now;
                // Ranges are checked in dictionary order and the first range containing now wins;
                // for example, the three-day range added in init yields 20 from its first midnight
                // through the last millisecond of its third day.
                foreach (var dateRange in AvailableLootAtPeriod.Keys)
                    if (dateRange.ConstainsDate(currentDate))
                        return AvailableLootAtPeriod[dateRange];

                return 10;
            }
        }

        public override SpecialEventItem init(string eventName, int iconID, DateTime startTime, DateTime endTime, string notificationText = null, string congratulationsText = null)
        {
            // Uses indexer assignment, so calling init again overwrites this entry instead of
            // throwing on a duplicate key.
            AvailableLootAtPeriod[new DateRange(new DateTime(2016, 1, 1), 3)] = 20;

            return base.init(eventName, iconID, startTime, endTime, notificationText, congratulationsText);
        }

        public override void SetLootFounded(Vector3 positionOfLoot)
        {
            base.SetLootFounded(positionOfLoot);
            // The token award is added on every call, even when the base method found this
            // position already recorded.
            CurrencyManager.AddMoney(AwardForLoot, CurrencyManager.REASON_OF_CHANGE.christmas_token_found);
        }

        public override void SetEventCompleted()
        {
            // Builds the coin gift first so EventGift holds it; the base completion only deletes
            // the prefs key and records completion, and does not give the gift.
            giveEventGift();
            base.SetEventCompleted();
            if (onEventComplete != null)
                onEventComplete(this, EventArgs.Empty);
        }



        public override void UpdateEventInfo()
        {
            // Compares against the day stored by the last reload, so repeated calls on the same
            // day do nothing.
            if (!DateTime.Today.Equals(lastUpdateDate))
            {
                loadFoundedSpecialLoots();

                if (onEventInfoChange != null)
                    onEventInfoChange(this, EventArgs.Empty);
            }
        }

        public override bool GiftAvailable()
        {
            // Needs a positive token balance and a gift not yet given; giftCached is dereferenced
            // here, so it must already have been set by giveEventGift or AdvancedParameter.
            return CurrencyManager.GetCurrency(CurrencyType.TOKENS).Balance > 0 && !giftCached.GiftGiven;
        }

        protected override void giveEventGift()
        {
            var currentTokens = CurrencyManager.GetCurrency(CurrencyType.TOKENS).BalanceItem;
            // Converts the full current token balance to coins at TOKENS_TO_COINS_RATE; unlike the
            // base version, it neither gives the gift nor marks the event completed.
            giftCached = new Gift(CurrencyManager.ConvertMoney(currentTokens, CurrencyManager.TOKENS_TO_COINS_RATE, CurrencyType.COINS));
           
        }

        protected override void loadFoundedSpecialLoots()
        {
            timeTravelDetected = false;
            var lastJoinDate = CoreDataLoader.GetLastJoinDateByEventName(EventName);
            var today = DateTime.Today;
            // Only the date part of the last join is compared, so any time earlier today counts as
            // today.
            var compareResult = today.CompareTo(lastJoinDate.Date);

            if (compareResult == 0)
                base.loadFoundedSpecialLoots();
            else if (compareResult > 0) //lastJoinDate < today
                specialLootsID = new Dictionary<string, bool>();
            else //lastJoinDate > today
            {
                timeTravelDetected = true;
                specialLootsID = new Dictionary<string, bool>();
            }
            
            // Recorded after every branch, so UpdateEventInfo skips reloading until the date
            // changes.
            lastUpdateDate = today;
        }

        protected override void saveFoundedSpecialLoots()
        {
            // Stamps the join date before saving the loot, so a reload later the same day treats
            // the stored loot as current.
            CoreDataSaver.SetLastJoinDateByEventName(EventName);
            base.saveFoundedSpecialLoots();
        }
    }
}
