/*
 * Fixed string values for the event field of analytics records, mostly as start and finish pairs
 * for levels, challenges, tournaments, cash games and ad views, plus purchases, balance and
 * account events. Only the string values reach the records, so renaming a constant leaves them
 * unchanged, while editing a value changes what gets recorded.
 */
namespace RC.SDK
{
    // Event names of the analytics records (the "event" field sent to Firehose).
    public static class AppEventName
    {
        public const string EventInstall = "install";
        public const string EventBuyUpgradeItem = "buy_upgrade_item";
        public const string EventStartLevel = "start_level";
        public const string EventFinishLevel = "finish_level";
        public const string EventStartChallenge = "start_challenge";
        public const string EventFinishChallenge = "finish_challenge";
        public const string EventStartTournament = "start_tournament";
        public const string EventFinishTournament = "finish_tournament";
        /// <summary>
        /// Gumbler is spelled as in the GumblerSDK class, so the recorded names are start_gumbler
        /// and finish_gumbler.
        /// </summary>
        public const string EventStartGumbler = "start_gumbler";
        public const string EventFinishGumbler = "finish_gumbler";
        public const string EventBuyIAP = "buy_iap";
        public const string EventStartWatchAd = "start_watch_ad";
        public const string EventFinishWatchAd = "finish_watch_ad";
        public const string EventUseSpin = "use_spin";
        /// <summary>
        /// Here the constant name and its value differ: the record carries open_window, not
        /// open_some_window.
        /// </summary>
        public const string EventOpenSomeWindow = "open_window";
        public const string EventBuyGarageSlot = "buy_garage_slot";
        public const string EventUseGarage = "use_garage";
        public const string EventUserInfo = "user_info";
        public const string EventWatchReplay = "watch_replay";
        public const string EventUserChangeProfile = "user_change_profile";
        public const string EventApplyNewSyncData = "apply_new_sync_data";
        public const string EventAppsFlyer = "appsflyer";
        public const string EventCheckpointUse = "checkpoint_use";
        public const string EventBalanceChange = "balance_change";
        public const string EventNotification = "notification";
        public const string EventAchievement = "achievement";
        public const string EventBalanceCandies = "balance_candies";
        public const string EventChestOpen = "chest_open";
    }
}
