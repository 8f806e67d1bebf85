/*
 * Sends game analytics events as JSON records to an AWS Kinesis Firehose stream and keeps count of
 * play sessions. The static InitAnalytics creates the single instance from a copy of the given
 * component. That instance then builds the Firehose client, subscribes to application activity
 * changes and runs the load and session checks. Session data lives in PlayerPrefs: onSave stores
 * the start time, pause time and count when the app becomes inactive. On reactivation, onLoad and
 * CheckNewSession count a new session if the pause lasted at least 30 seconds. Each LogEvent...
 * method builds its own parameters, and LogEvent adds shared global values before LogToKinesis
 * wraps and sends the record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RC;
using RC.Currency;
using RC.SDK;
using RC.UI;
using AWSSDK.AWSKinesisFirehose;

namespace RC.SDK
{
  public class Analytics : MonoBehaviour
  {
    /// <summary>
    /// Null until InitAnalytics runs; LogToKinesis drops records while it is null.
    /// </summary>
    private AwsKinesisFirehose awsKinesisFirehose;
    /// <summary>
    /// Sent as session_index with every event; starts at 1 when nothing is stored.
    /// </summary>
    private int sessionCount;
    /// <summary>
    /// True when a session count was already stored, which separates a returning player from a
    /// first launch.
    /// </summary>
    private bool saveExists;

    /// <summary>
    /// Minimum gap between the last pause and now that counts as a new session.
    /// </summary>
    static readonly TimeSpan SessionEndDelay = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Set once by the static InitAnalytics; later calls are ignored while it is non-null.
    /// </summary>
    private static Analytics instanceCache;
    public static Analytics Instance
    {
      get 
      {
        return instanceCache;
      }
    }
    
    private Analytics(){}
    
    /// <summary>
    /// Both dates are UTC and are overwritten by onLoad before use.
    /// </summary>
    private DateTime sessionPauseDate = DateTime.MinValue;
    private DateTime sessionStartDate = DateTime.MinValue;
    
    public static void InitAnalytics(Analytics analyticsManager)
    {
      if (instanceCache == null)
      {
        Debug.Log("RC Analytics: initAnalytics");
        // The passed component is cloned, and the clone becomes the instance, not the argument
        // itself.
        Analytics newInstance = Instantiate(analyticsManager) as Analytics;
        Debug.Log("RC Analytics: instance Analytics");
        instanceCache = newInstance;

        // Runs on the new instance after it is cached, so code reached from here can already use
        // Instance.
        Instance.InitAnalytics();
      }
    }

    public void InitAnalytics()
    {
      // Connection settings for the Firehose stream used by every record this class sends.
      AwsKinesisConfig config = new AwsKinesisConfig()
      {
        AccessKeyId = "YOUR_AWS_ACCESS_KEY_ID", // AccessKey
        SecretAccessKey = "YOUR_AWS_SECRET_ACCESS_KEY", //SecretKey
        StreamName = "RC_log",
        Region = Amazon.RegionEndpoint.USEast1,
        LogLevels = new LogType[] { LogType.Error }
      };

      awsKinesisFirehose = AwsKinesisFirehose.Create(config);

      // Ties session tracking to activity changes, so every later activation and deactivation
      // passes through OnApplicationActive.
      GlobalTimeCounter.OnApplicationActive += OnApplicationActive;
      onLoad();
      // Runs once at start-up as well, so the first launch is detected without waiting for an
      // activity change.
      onSaveGameLoaded();
    }

    void OnApplicationActive(int state)
    {
      // Only state 1 reloads and checks the session; any other state value saves the session data.
      if (state == 1)
      {
        onLoad();
        onSaveGameLoaded();
      }
      else
        onSave();
    }

    void onLoad()
    {
      var now = DateTime.UtcNow;
      // Stored as tick strings because PlayerPrefs has no long type; a missing key falls back to
      // the current UTC time.
      sessionStartDate = new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Analytics.sessionStartDate", now.Ticks.ToString())));
      sessionPauseDate = new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Analytics.sessionPauseDate", now.Ticks.ToString())));
      // Checked before GetInt because the default of 1 would otherwise hide a missing key.
      saveExists = PlayerPrefs.HasKey("Analytics.sessionCount");
      sessionCount = PlayerPrefs.GetInt("Analytics.sessionCount", 1);
    }

    void onSaveGameLoaded()
    {
      // Without a stored count this sends an install event, does not call CheckNewSession, and
      // stores the count at once.
      if (saveExists)
        CheckNewSession();
      else
      {
        LogEventInstall();
        // Saving the count right away makes the next load see saveExists as true, so the install
        // event is sent only while no count is stored.
        PlayerPrefs.SetInt("Analytics.sessionCount", sessionCount);
      }
    }

    void onSave()
    {
      // The start date is written unchanged, but the pause date is always the moment of saving.
      PlayerPrefs.SetString("Analytics.sessionStartDate", sessionStartDate.Ticks.ToString());
      PlayerPrefs.SetString("Analytics.sessionPauseDate", DateTime.UtcNow.Ticks.ToString());
      PlayerPrefs.SetInt("Analytics.sessionCount", sessionCount);
    }

    void CheckNewSession()
    {
      var now = DateTime.UtcNow;
      // Duration makes the gap absolute, so a clock set back by 30 seconds or more also counts;
      // for example, a 45-second pause adds a session, while a 10-second pause does not.
      if ((now - sessionPauseDate).Duration() >= SessionEndDelay)
      {
        // The start and pause dates are reset with the count, so the next gap is measured from
        // now.
        sessionCount++;
        sessionStartDate = now;
        sessionPauseDate = now;
      }
    }

    void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
      // Null parameters become empty, which LogToKinesis then leaves out of the record.
      if (parameters == null) parameters = new Dictionary<string, object>();
      // Globals are computed per event, so timestamp, play time and session index reflect the
      // moment of sending.
      Dictionary<string, object> globalParams = GetGlobalParameters();
      LogToKinesis (eventName, parameters, globalParams);
    }

    public Dictionary<string, object> GetGlobalParameters()
    {
      // Whole seconds since the Unix epoch in UTC, truncated by the int cast.
      int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
      int playTime = GlobalTimeCounter.GetApplicationUptime();

      return new Dictionary<string, object> {
        { "platform", "android" },
        { "user_id", CoreDataSync.service_DeviceID },
        { "timestamp", timestamp },
        { "play_time", playTime },
        { "session_index", sessionCount },
        { "version", "1.22" }
      };
    }

    void LogToKinesis (string name, Dictionary<string, object> parameters, Dictionary<string, object> globalParams)
    {
      // The record has the form {event, params, globals}; params is left out when empty, as it is
      // for LogEventBuyGarageSlot.
      Dictionary<string, object> logParams = new Dictionary<string, object> ();
      logParams ["event"] = name;
      if (parameters != null && parameters.Count > 0) {
        logParams ["params"] = parameters;
      }

      if (globalParams != null)
        logParams ["globals"] = globalParams; 

      if (awsKinesisFirehose != null)
        awsKinesisFirehose.PutRecord (MiniJSON.Json.Serialize (logParams));
    }


    // CUSTOM EVENT
    // ============
    #region Custom_Event
    public void LogEventInstall()
    {
      Debug.Log("Analytics.LogInstall");
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "region", CoreDataSync.service_Country }, 
        { "install_date", (int)CoreData.InstallData.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds }
      };
      LogEvent (AppEventName.EventInstall, parameters);

      // Flushes at once rather than waiting for the client to batch records.
      if(awsKinesisFirehose != null)
        awsKinesisFirehose.ForceSend();
    }

    public void LogEventBuyUpgradeItem(int itemId, int grade)
    {
      Debug.Log("Analytics.LogEventBuyUpgradeItem itemId:"+itemId + " grade:"+grade);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "item_id", itemId }, 
        { "grade", grade }
      };
      LogEvent (AppEventName.EventBuyUpgradeItem, parameters);
    }

    public void LogEventStartLevel(int planetId)
    {
      Debug.Log("Analytics.LogEventStartLevel planetId:"+planetId);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "planet_id", planetId }
      };
      LogEvent (AppEventName.EventStartLevel, parameters);
    }

    public void LogEventFinishLevel(int planetId, CoreData.GameState result, float mileage, bool refuelUse, int coins, int finishCount)
    {
      Debug.Log("Analytics.LogEventFinishLevel planetId:"+planetId+" result:"+result.ToString()+" mileage:"+mileage+" refuelUse:"+refuelUse+" coins:"+coins+" finish_count:"+finishCount);

      // The game state is sent by its enum name rather than its numeric value.
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "planet_id", planetId }, 
        { "result", result.ToString() }, 
        { "mileage", mileage },
        { "refuel", refuelUse },
        { "coins", coins },
        { "finish_count", finishCount }
      };
      LogEvent (AppEventName.EventFinishLevel, parameters);
    }

    public void LogEventStartChallenge(int challengeId)
    {
      Debug.Log("Analytics.LogEventStartChallenge challengeId:"+challengeId);
	  
      // Game mode is read from global state at call time and sent as a string.
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "game_mode", CoreData.gameMode.Id.ToString() },
        { "challenge_id", challengeId }
      };
      LogEvent (AppEventName.EventStartChallenge, parameters);
    }
    
    public void LogEventFinishChallenge(int challengeId, CoreData.GameState result, float mileage, int coins, int finishCount)
    {
      Debug.Log("Analytics.LogEventFinishChallenge challengeId:"+challengeId + " result:"+result.ToString() + " mileage:"+mileage+" coins:"+coins+" finish_count:"+finishCount);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "game_mode", CoreData.gameMode.Id.ToString() },
        { "challenge_id", challengeId }, 
        { "result", result.ToString() }, 
        { "mileage", mileage },
        { "coins", coins },
        { "finish_count", finishCount }
      };
      LogEvent (AppEventName.EventFinishChallenge, parameters);
    }

    public void LogEventStartTournament(int seed)
    {
      Debug.Log("Analytics.LogEventStartTournament seed:"+seed);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "seed_id", seed }
      };
      LogEvent (AppEventName.EventStartTournament, parameters);
    }
    
    public void LogEventFinishTournament(int seed, CoreData.GameState result, float mileage, int coins)
    {
      Debug.Log("Analytics.LogEventFinishTournament seed:"+seed + " result:"+result.ToString() + " mileage:"+mileage+" coins:"+coins);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "seed_id", seed }, 
        { "result", result.ToString() }, 
        { "mileage", mileage },
        { "coins", coins }
      };
      LogEvent (AppEventName.EventFinishTournament, parameters);
    }

    public void LogEventStartGumbler(int planetId, string rover_construction)
    {
      Debug.Log("Analytics.LogEventStartGumbler planetId:"+planetId);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "planet_id", planetId },
        { "rover_construction", rover_construction}
      };
      LogEvent (AppEventName.EventStartGumbler, parameters);
    }
    
    public void LogEventFinishGumbler(int planetId, CoreData.GameState result, float mileage)
    {
      Debug.Log("Analytics.LogEventFinishGumbler planetId:"+planetId + " result:"+result.ToString() + " mileage:"+mileage);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "planet_id", planetId }, 
        { "result", result.ToString() }, 
        { "mileage", mileage }
      };
      LogEvent (AppEventName.EventFinishGumbler, parameters);
    }

    public void LogEventBuyIAP(string iap_id, string currencyCode, string formatted_price)
    {
      Debug.Log("Analytics.LogEventBuyIAP iap_id:"+iap_id);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "paybox_id", iap_id }, 
        { "currency_code", currencyCode }, 
        { "formatted_price", formatted_price }
      };
      LogEvent (AppEventName.EventBuyIAP, parameters);
    }

    public void LogEventStartWatchAd(string window_id, string type)
    {
      Debug.Log("Analytics.LogEventStartWatchAd window_id:"+window_id+ " type: "+type);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "window_id", window_id },
        { "type", type }
      };
      LogEvent (AppEventName.EventStartWatchAd, parameters);
    }

    public void LogEventFinishWatchAd(string window_id, string type, string reward, int reward_count)
    {
      Debug.Log("Analytics.LogEventFinishWatchAd window_id:"+window_id+ " type: "+type + " reward:"+reward + "reward_count:"+reward_count);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "window_id", window_id },
        { "type", type },
        { "reward", reward},
        { "reward_count", reward_count}
      };
      LogEvent (AppEventName.EventFinishWatchAd, parameters);
    }

    public void LogEventUseSpin(string giftId, int count_item)
    {
      Debug.Log("Analytics.LogEventUseSpin giftId:"+giftId + " count_item:"+count_item);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "gift_item", giftId }, 
        { "count_item", count_item }
      };
      LogEvent (AppEventName.EventUseSpin, parameters);
    }

    public void LogEventOpenSomeWindow(string window_id)
    {
      Debug.Log("Analytics.LogEventOpenSomeWindow window_id:"+window_id);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "window_id", window_id }
      };
      LogEvent (AppEventName.EventOpenSomeWindow, parameters);
    }

    public void LogEventBuyGarageSlot()
    {
      Debug.Log("Analytics.LogEventBuyGarageSlot");
      
      Dictionary<string, object> parameters = new Dictionary<string, object> {
      };
      // An empty dictionary, so this record carries only the event name and the globals.
      LogEvent (AppEventName.EventBuyGarageSlot, parameters);
    }

    public void LogEventUseGarage(bool import_rover, bool export_rover)
    {
      Debug.Log("Analytics.LogEventUseGarage import_rover:"+import_rover + " export_rover:"+export_rover);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "import_rover", import_rover }, 
        { "export_rover", export_rover }
      };
      LogEvent (AppEventName.EventUseGarage, parameters);
    }

    public void LogEventUserInfo(string GameCenterId)
    {
      Debug.Log("Analytics.LogEventUserInfo GameCenterId:"+GameCenterId);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "gamecenter_id", GameCenterId }
      };
      LogEvent (AppEventName.EventUserInfo, parameters);
    }

    public void LogEventWatchReplay(string window_id)
    {
      Debug.Log("Analytics.LogEventWatchReplay window_id:"+window_id);

      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "window_id", window_id }
      };
      LogEvent (AppEventName.EventWatchReplay, parameters);
    }
    
    public void LogEventTest()
    {
      Debug.Log("Analytics.LogEventTest");
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "test_key", "test_value" }
      };
      // Uses a literal event name instead of an AppEventName constant.
      LogEvent ("Test event", parameters);
      // Flushed at once, like the install event.
      awsKinesisFirehose.ForceSend();
    }
    
    public void LogEventUserChangeProfile(string oldID, string newID, bool userHasLocalSave)
    {
      Debug.Log("Analytics.LogEventUserChangeProfile oldID:"+oldID + " newID:"+newID);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "old_id", oldID }, 
        { "new_id", newID }, 
        { "has_local_save", userHasLocalSave }
      };
      LogEvent (AppEventName.EventUserChangeProfile, parameters);
    }

    public void LogEventApplyNewSyncData(string id, int coins, ulong lastSyncId)
    {
      Debug.Log("Analytics.LogEventApplyNewSyncData user_id:"+id + " coins_balance:" + coins + " last_sync_id:"+lastSyncId);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "user_id", id }, 
        { "coins_balance", coins }, 
        { "last_sync_id", lastSyncId }
      };
      LogEvent (AppEventName.EventApplyNewSyncData, parameters);
    }
    
    public void LogEventAppsFlyer(string conversionData)
    {
      Debug.Log("Analytics.LogEventAppsFlyer conversionData:"+conversionData);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "conversion_data", conversionData }
      };

      LogEvent (AppEventName.EventAppsFlyer, parameters);
    }
    
    public void LogEventCheckpointUse(int planetId, string checkpintId, int mileage, int useCount)
    {
      Debug.Log("Analytics.LogEventCheckpointUse planetId:"+planetId + " checkpintId:"+checkpintId+ " mileage:"+mileage + " useCount:"+useCount);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "planet_id", planetId }, 
        { "checkpint_id", checkpintId }, 
        { "mileage", mileage },
        { "use_count", useCount }
      };
      LogEvent (AppEventName.EventCheckpointUse, parameters);
    }

    public void LogEventBalanceChange(CurrencyManager.REASON_OF_CHANGE reason, int delta, float balance)
    {
      Debug.Log("Analytics.LogEventBalanceChange reason:"+reason + " delta:"+delta + " balance:"+balance);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "reason", reason }, 
        { "delta", delta }, 
        { "balance", balance }
      };
      LogEvent (AppEventName.EventBalanceChange, parameters);
    }

    public void LogEventNotification(string[] receivedNotifID)
    {
      Debug.Log("Analytics.LogEventNotification receivedNotifID:"+receivedNotifID);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "list", receivedNotifID }
      };
      LogEvent (AppEventName.EventNotification, parameters);
    }

    public void LogEventAchievement(CoreDataSocial.Achievements achievement)
    {
      Debug.Log("Analytics.LogEventAchievement achievement:"+achievement);
      
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "name", achievement.ToString()}
      };
      LogEvent (AppEventName.EventAchievement, parameters);
    }

    public void LogEventBalanceCandies(int candies_sum)
    {
      Debug.Log("Analytics.LogEventBalanceCandies candies_sum:"+candies_sum);
      
      // Sent as a string, unlike the numeric counts in most other events.
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "candies_sum", candies_sum.ToString() }
      };
      LogEvent (AppEventName.EventBalanceCandies, parameters);
    }

    public void LogEventChestOpen(int chest_id, string item_id)
    {
      Debug.Log("Analytics.LogEventChestOpen chest_id:"+chest_id + " item_id: "+item_id);
      
      // The chest id is converted to a string before sending.
      Dictionary<string, object> parameters = new Dictionary<string, object> { 
        { "chest_id", chest_id.ToString() }, 
        { "item_id", item_id }
      };
      LogEvent (AppEventName.EventChestOpen, parameters);
    }
    #endregion
  }
}
