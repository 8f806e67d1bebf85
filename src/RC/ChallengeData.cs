/*
 * Tracks a challenge's per-level LOCKED, UNLOCKED and COMPLETED states grouped into ten-level
 * tiers, its limited attempts that refill on timers, and which daily challenge id to serve.
 * Assigning LevelsStatus or calling SetStatusOfLevel reruns UpdateCountOfCompletedLevels, which
 * rebuilds the tier caches, fires the change callbacks and saves the array with a check string.
 * Attempt changes pass through the Attempts setter, which adds, clears or deletes numbered refill
 * alarms named from the challenge name, "Attempts" and a slot 1..MaxAttempts. The alarm handlers
 * hooked in the constructor add an attempt back when a slot's PlayerPrefs marker key is still
 * present. Daily ids come from a persisted preload queue first, then from a stored random index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RC.SDK;

namespace RC
{
  public class ChallengeData : GameMode.DataOfGameMode
  {
    public const int COLUMS_IN_TIER = 5;
    public const int LINES_IN_TIER = 2;
    /// <summary>
    /// Tier size used to slice the level array, e.g. 23 levels give Ceil(23 / 10) = 3 tiers, the
    /// last covering levels 20..22.
    /// </summary>
    public const int LEVELS_IN_TIER = 10;

    /// <summary>
    /// Static per-level try counts shared by every instance, read by FailsOnDaily and
    /// HardestDailyIndex.
    /// </summary>
    public static int[] TotalCountOfTry;

    public static int LIFE_BUY_COUNT = 3;
    /// <summary>
    /// DailyLivePrice grows by LIFE_PRICEADD per purchase today, e.g. after two purchases 100 + 25
    /// * 2 = 150.
    /// </summary>
    public static int LIFE_PRICE = 100;
    public static int LIFE_PRICEADD = 25;

    /// <summary>
    /// Default tier reward is tier index times this, so tier 0 defaults to 0 and tier 3 to 300.
    /// </summary>
    public static int REWARD_TIER_COEFFICIENT = 100;
    public static int REWARD_DAILY_CHALLENGE_COINS = 1000;
    public static int REWARD_DAILY_CHALLENGE_SPIN = 1;

    /// <summary>
    /// Backing field for TodayLiveBoughtCount, whose setter saves it through CoreDataSaver only
    /// when the value changes.
    /// </summary>
    private static int todayLiveBoughtCount = 0;

    /// <summary>
    /// Starting daily queue written to the "DailyChallengePreloadIndex" key when that key is
    /// missing; its head is served until MoveIndexDailyChallange drops it, and a lone -1 marks the
    /// queue as used up.
    /// </summary>
    private static readonly List<int> PRELOAD_DAILY_CHALLANGE = new List<int>() { 5, 41, 57, 11, 60, 43, 21, 50, 53, 38 };

    /// <summary>
    /// The challenge name prefixes every PlayerPrefs key and alarm id used below; the handlers let
    /// refill alarms for this name give attempts back.
    /// </summary>
    public ChallengeData(string nameOfChallenge)
    {
      this.nameOfChallenge = nameOfChallenge;

      AlarmListner.OnAlarmAction += onAlarmAction;
      AlarmListner.CheckAlarms += checkAlarms;
    }

    public enum ChallengeStatus
    {
      LOCKED,
      UNLOCKED,
      COMPLETED
    }

    /// <summary>
    /// Slot number (1..MaxAttempts) of the active refill alarm with the least time left, or 0 when
    /// none is active; set by calculateLastLives.
    /// </summary>
    private int lastActiveTimer;
    private string playerPrefsKey;
    private string nameOfChallenge;
    /// <summary>
    /// Total COMPLETED levels across all tiers, recounted by UpdateCountOfCompletedLevels.
    /// </summary>
    private int completedCountCache;
    private ChallengeStatus[] levelsStatusCache;
    /// <summary>
    /// Per-tier status and completed counts, recreated on each UpdateCountOfCompletedLevels call.
    /// </summary>
    private ChallengeStatus[] tiersCache;
    private int[] countsOfCompletedLevelsInTier;

    /// <summary>
    /// Filled lazily with default rewards by checkPriceOfTiersCount up to the highest tier asked
    /// for.
    /// </summary>
    private List<int> priceOfTiers = new List<int>();

    public Dictionary<int, int> Rewards = new Dictionary<int, int>();

    /// <summary>
    /// Both callbacks start as empty lambdas, so updateTierStatus can call them without null
    /// checks.
    /// </summary>
    public Action<int, ChallengeStatus> ChallengeTierStatusChangedAction = (int tier, ChallengeStatus tierStatus) => { };
    public Action<int, int> CountOfCompletedLevelChangedAction = (int tier, int count) => { };

    #region Properties
    public int CompletedCount
    {
      get
      {
        return completedCountCache;
      }
    }

    /// <summary>
    /// The getter hands a missing or short cache to CoreDataLoader.ApplyMoonLevels and then returns
    /// the field; the setter replaces the array and recomputes and saves the tier data.
    /// </summary>
    public ChallengeStatus[] LevelsStatus
    {
      get
      {
        if (levelsStatusCache == null || levelsStatusCache.Length < GameModeDaily.CountOfLevels)
        {
          CoreDataLoader.ApplyMoonLevels(levelsStatusCache);
        }
        return levelsStatusCache;
      }
      set
      {
        levelsStatusCache = value;
        UpdateCountOfCompletedLevels();
      }
    }

    public override bool DoesAttemptsExists { get { return true; } }

    /// <summary>
    /// Reads the time left on the soonest refill alarm; a negative value means the remembered slot
    /// is stale, so the soonest alarm is looked up again and read once more.
    /// </summary>
    public override float NextAttemptsIn
    {
      get
      {
        var leftTime = GlobalTimeCounter.GetLeftTime(nameOfChallenge + "Attempts" + lastActiveTimer);
        if (leftTime < 0)
        {
          calculateLastLives();
          leftTime = GlobalTimeCounter.GetLeftTime(nameOfChallenge + "Attempts" + lastActiveTimer);
        }
        return leftTime;
      }
    }
    /// <summary>
    /// Loaded from PlayerPrefs on first read (default 3) while the field holds ERROR.
    /// </summary>
    public override int MaxAttempts
    {
      get
      {
        if (maxAttempts == ERROR)
        {
          maxAttempts = PlayerPrefs.GetInt(nameOfChallenge + "MaxAttempts", 3);
        }
        return maxAttempts;
      }
      set
      {
        // If attempts were full under the old maximum they are raised to the new one; otherwise,
        // when below the maximum, refill timers are started for the gap and the soonest timer is
        // found again.
        var oldMaxAttempts = maxAttempts;
        maxAttempts = value;

        PlayerPrefs.SetInt(nameOfChallenge + "MaxAttempts", maxAttempts);
        if (Attempts == oldMaxAttempts)
        {
          Attempts = value;
        }
        else
        {
          if (Attempts < MaxAttempts)
          {
            addLivesNotification(MaxAttempts, Attempts);
            calculateLastLives();
          }
        }
      }
    }

    /// <summary>
    /// Attempts are clamped at 0 and unchanged values are ignored. The timers are adjusted before
    /// the field is overwritten because addLivesNotification compares the old and new counts.
    /// Example with MaxAttempts 3: going from 3 to 2 starts one refill timer. Then the value is
    /// saved, LivesWasChanged runs and the soonest timer is recalculated.
    /// </summary>
    public override int Attempts
    {
      set
      {
        value = Mathf.Max(value, 0);
        if (attempts == value)
        {
          Debug.Log("(1bf9fb) Attempts:" + value + ", not changed");
          return;
        }

        Debug.Log("(1bf9fb) Attempts:" + value);

        addLivesNotification(attempts, value);
        attempts = value;

        PlayerPrefs.SetInt(nameOfChallenge + "Attempts", attempts);
        PlayerPrefs.Save();

        LivesWasChanged();
        calculateLastLives();
      }
    }

    public static int TodayLiveBoughtCount
    {
      get
      {
        return todayLiveBoughtCount;
      }
      set
      {
        if (todayLiveBoughtCount == value) return;
        todayLiveBoughtCount = value;
        CoreDataSaver.SaveMoonTodayLiveBoughtCount();
      }
    }

    /// <summary>
    /// Price of the next attempt bought today, rising with each purchase.
    /// </summary>
    public static int DailyLivePrice
    {
      get
      {
        return LIFE_PRICE + LIFE_PRICEADD * TodayLiveBoughtCount;
      }
    }

    /// <summary>
    /// The count of the fails in the daily challenge
    /// </summary>
    public int FailsOnDaily
    {
      // Reads the Moon challenge's statuses, not this instance's. One try per completed level is
      // treated as the win and left out, and levels beyond that status array are skipped. Example:
      // tries [3, 0, 2] with statuses [COMPLETED, LOCKED, UNLOCKED] give 2 + 0 + 2 = 4.
      get
      {
        int res = 0;
        for (int i = 0; i < TotalCountOfTry.Length; ++i)
        {
          if (CoreData.GameModes.Moon.ChallengeData.LevelsStatus.Length > i)
          {
            ChallengeStatus status = CoreData.GameModes.Moon.ChallengeData.LevelsStatus[i];
            int count = status == ChallengeStatus.COMPLETED ? Mathf.Max(0, TotalCountOfTry[i] - 1) : Mathf.Max(0, TotalCountOfTry[i]);
            res += count;
          }
        }
        return res;
      }
    }

    /// <summary>
    /// The index of the hardest daily in the list
    /// </summary>
    public static int HardestDailyIndex
    {
      // 1-based position of the first largest try count, e.g. [2, 5, 5] gives 2; an empty array
      // makes Max throw.
      get
      {
        int max = TotalCountOfTry.Max();
        int res = TotalCountOfTry.ToList().IndexOf(max) + 1;
        return res;
      }
    }

    /// <summary>
    /// Get next daily challenge ID for normal use
    /// </summary>
    public static int GetNextRandomDailyChallenge
    {
      // When the day-change alarm is inactive, the queue head is dropped, the stored random id is
      // cleared and the alarm restarts for TimerPresets.RestartNewDailyTime. The rest of the day
      // the same id is returned.
      get
      {
        if (!GlobalTimeCounter.AlarmIsActive("DailyChallengeChangeIntexTimer"))
        {
          if (PlayerPrefs.HasKey("DailyChallengePreloadIndex"))
          {
            MoveIndexDailyChallange();
          }

          if (PlayerPrefs.HasKey("DailyChallengeRandomIndex"))
            PlayerPrefs.DeleteKey("DailyChallengeRandomIndex");

          GlobalTimeCounter.AddNewAlarm("DailyChallengeChangeIntexTimer", TimerPresets.RestartNewDailyTime, true);
        }

        // The queue is read from PlayerPrefs when present, otherwise the default is stored under
        // that key.
        var preloadDailyChallange = PRELOAD_DAILY_CHALLANGE;

        if (PlayerPrefs.HasKey("DailyChallengePreloadIndex"))
        {
          preloadDailyChallange = PlayerPrefsX.GetIntArray("DailyChallengePreloadIndex").ToList();
        }
        else
        {
          PlayerPrefsX.SetIntArray("DailyChallengePreloadIndex", preloadDailyChallange.ToArray());
        }

        if (preloadDailyChallange.Count > 0)
        {
          var preloadDayliId = preloadDailyChallange[0];
          if (preloadDayliId != -1)
          {
            Debug.Log($"ChallengeData.GetNextRandomDailyChallenge from : preloadDailyChallange{preloadDayliId}");
            return preloadDayliId;
          }
        }

        // The int overload of Random.Range excludes its maximum, so with 60 levels this picks
        // 11..58; the result is stored so later reads the same day return it.
        int randomDailyId = UnityEngine.Random.Range(11, CoreData.GameModes.Moon.ChallengeData.LevelsStatus.Length - 1);

        if (PlayerPrefs.HasKey("DailyChallengeRandomIndex"))
        {
          randomDailyId = PlayerPrefs.GetInt("DailyChallengeRandomIndex", randomDailyId);
        }
        else
        {
          PlayerPrefs.SetInt("DailyChallengeRandomIndex", randomDailyId);
        }



        Debug.Log($"ChallengeData.GetNextRandomDailyChallenge from : randomDailyId{randomDailyId}");
        return randomDailyId;
      }
    }

    /// <summary>
    /// Removes the queue head and saves the rest. Removing the last id stores [-1], so the key
    /// stays and GetNextRandomDailyChallenge falls back to the random id. A queue already at -1 is
    /// left unchanged.
    /// </summary>
    public static void MoveIndexDailyChallange()
    {
      var preloadDailyChallange = PRELOAD_DAILY_CHALLANGE;


      if (PlayerPrefs.HasKey("DailyChallengePreloadIndex"))
      {
        preloadDailyChallange = PlayerPrefsX.GetIntArray("DailyChallengePreloadIndex").ToList();
      }
      else
      {
        PlayerPrefsX.SetIntArray("DailyChallengePreloadIndex", preloadDailyChallange.ToArray());
      }


      if (preloadDailyChallange.Count > 0)
      {
        var preloadDayliId = preloadDailyChallange[0];
        if (preloadDayliId != -1)
        {
          preloadDailyChallange.RemoveRange(0, 1);
          if (preloadDailyChallange.Count == 0)
          {
            preloadDailyChallange.Add(-1);
          }

          PlayerPrefsX.SetIntArray("DailyChallengePreloadIndex", preloadDailyChallange.ToArray());
        }
      }
    }
    #endregion

    #region Public_Methods
    /// <summary>
    /// Rebuilds the tier caches on demand when only they are missing.
    /// </summary>
    public ChallengeStatus GetTierStatus(int tier)
    {
      if (tiersCache == null)
      {
        if (levelsStatusCache == null)
        {
          Debug.LogError(string.Format("Tire {0}. Try get status tier. LevelsStatus == null, tiersCache == null", tier));
        }
        else
        {
          Debug.Log(string.Format("Tire {0}. Try get status tier. LevelsStatus != null, tiersCache == null", tier));
          UpdateCountOfCompletedLevels();
        }
      }
      return tiersCache[tier];
    }

    /// <summary>
    /// Rebuilds the per-tier counts on demand when only they are missing.
    /// </summary>
    public int GetCountOfCompletedLevelInTier(int tier)
    {
      if (countsOfCompletedLevelsInTier == null)
      {
        if (levelsStatusCache == null)
        {
          Debug.LogErrorFormat("Tire {0}. Try get count of completed levels in tier. LevelsStatus == null, countsOfCompletedLevelsInTier == null", tier);
        }
        else
        {
          Debug.LogFormat("Tire {0}. Try get count of completed levels in tier. LevelsStatus != null, countsOfCompletedLevelsInTier == null", tier);
          UpdateCountOfCompletedLevels();
        }
      }
      return countsOfCompletedLevelsInTier[tier];
    }

    /// <summary>
    /// Pads the price list with defaults up to this tier before overwriting it.
    /// </summary>
    public void SetRewardOfTier(int tierNumber, int price)
    {
      checkPriceOfTiersCount(tierNumber);
      priceOfTiers[tierNumber] = price;
    }

    /// <summary>
    /// Example: on an empty list, tier 2 adds 0, 100 and 200 and returns 200.
    /// </summary>
    public int GetPriceOfTier(int tierNumber)
    {
      checkPriceOfTiersCount(tierNumber);
      return priceOfTiers[tierNumber];
    }
    #endregion

    #region Private_Methods
    /// <summary>
    /// Appends GetDefaultRewadOfTier for each missing index until tierNumber is valid.
    /// </summary>
    private void checkPriceOfTiersCount(int tierNumber)
    {
      while (priceOfTiers.Count <= tierNumber)
      {
        priceOfTiers.Add(GetDefaultRewadOfTier(priceOfTiers.Count));
      }
    }

    public static int GetDefaultRewadOfTier(int tierNumber)
    {
      return tierNumber * REWARD_TIER_COEFFICIENT;
    }

    /// <summary>
    /// Works out a tier's status from its levels: COMPLETED when all are completed (also for an
    /// empty range), UNLOCKED once any level is unlocked, LOCKED when a locked level comes before
    /// any unlocked or completed one. A locked level after an unlocked or completed one unlocks the
    /// whole tier in place. Example: [COMPLETED, LOCKED] becomes [COMPLETED, UNLOCKED] with tier
    /// status UNLOCKED, while [LOCKED, COMPLETED] stays LOCKED.
    /// </summary>
    private void updateTierStatus(int tier, int begin, int end)
    {
      // This is the same array as levelsStatusCache, so levels unlocked during the loop are seen
      // by later iterations.
      var oldLevelsStatus = LevelsStatus;
      ChallengeStatus updatedTierStatus = ChallengeStatus.COMPLETED;
      int updatedCompletedCount = 0;
      ChallengeStatus currentTierStatus = tiersCache[tier];
      int currentCountOfCompletedLevels = countsOfCompletedLevelsInTier[tier];

      bool editStatusTierToLocked = true;

      for (int i = begin; i < end; ++i)
      {
        ChallengeStatus levelStatus = oldLevelsStatus[i];

        if (levelStatus == ChallengeStatus.COMPLETED)
        {
          ++updatedCompletedCount;
        }

        if (levelStatus == ChallengeStatus.UNLOCKED)
        {
          updatedTierStatus = ChallengeStatus.UNLOCKED;
          editStatusTierToLocked = false;
        }
        else if (levelStatus == ChallengeStatus.LOCKED)
        {
          if (editStatusTierToLocked)
            updatedTierStatus = ChallengeStatus.LOCKED;
          else
            updatedTierStatus = UnlockLevels(begin, end - begin, false);
        }
        else
          editStatusTierToLocked = false;
      }

      tiersCache[tier] = updatedTierStatus;
      countsOfCompletedLevelsInTier[tier] = updatedCompletedCount;

      // Callbacks fire only when the new values differ from the cached ones.
      if (updatedTierStatus != currentTierStatus)
        ChallengeTierStatusChangedAction(tier, updatedTierStatus);
      if (updatedCompletedCount != currentCountOfCompletedLevels)
        CountOfCompletedLevelChangedAction(tier, updatedCompletedCount);
    }

    /// <summary>
    /// Changes one level, then recomputes the tiers and saves.
    /// </summary>
    public void SetStatusOfLevel(int levelId, ChallengeStatus status)
    {
      levelsStatusCache[levelId] = status;
      UpdateCountOfCompletedLevels();
      SaveChallengLevels();
    }

    /// <summary>
    /// Sets every non-completed level in the range to UNLOCKED, with the end clamped to the array
    /// length. Returns UNLOCKED if any level was set, or COMPLETED if all were already completed.
    /// With callSetter true the setter recomputes and saves the tiers.
    /// </summary>
    public ChallengeStatus UnlockLevels(int startLevelId, int numberOfLevels, bool callSetter = true)
    {
      var updatedTierStatus = ChallengeStatus.COMPLETED;
      var end = Mathf.Min(startLevelId + numberOfLevels, levelsStatusCache.Length);
      for (int i = startLevelId; i < end; ++i)
      {
        if (levelsStatusCache[i] == ChallengeStatus.COMPLETED) continue;
        levelsStatusCache[i] = ChallengeStatus.UNLOCKED;
        updatedTierStatus = ChallengeStatus.UNLOCKED;
      }
      if (callSetter)
        LevelsStatus = levelsStatusCache;
      return updatedTierStatus;
    }

    /// <summary>
    /// The range is not clamped, so it must lie within the array.
    /// </summary>
    public void LockLevels(int startLevelId, int numberOfLevels)
    {
      for (int i = startLevelId; i < startLevelId + numberOfLevels; ++i)
      {
        levelsStatusCache[i] = ChallengeStatus.LOCKED;
      }
      LevelsStatus = levelsStatusCache;
    }

    /// <summary>
    /// Counts completed levels and rebuilds every tier. The arrays are recreated and start as
    /// LOCKED and 0, so on each call updateTierStatus fires callbacks for each tier that is not
    /// locked or has completed levels.
    /// </summary>
    public void UpdateCountOfCompletedLevels()
    {
      completedCountCache = 0;

      int numberOfTiers = (int)Mathf.Ceil((float)LevelsStatus.Length / LEVELS_IN_TIER);
      Debug.Log("(58066454) Count of tiers : " + numberOfTiers);

      tiersCache = new ChallengeStatus[numberOfTiers];
      countsOfCompletedLevelsInTier = new int[numberOfTiers];
      for (int i = 0; i < numberOfTiers; ++i)
      {
        tiersCache[i] = ChallengeStatus.LOCKED;
        countsOfCompletedLevelsInTier[i] = 0;
      }

      for (int i = 0; i < tiersCache.Length; ++i)
      {
        int tierBeginIndex = i * LEVELS_IN_TIER;
        int tierEndIndex = Mathf.Min(tierBeginIndex + LEVELS_IN_TIER, LevelsStatus.Length);

        for (int levelIndex = tierBeginIndex; levelIndex < tierEndIndex; ++levelIndex)
        {
          var level = LevelsStatus[levelIndex];
          if (level == ChallengeStatus.COMPLETED)
          {
            ++completedCountCache;
          }
        }
        updateTierStatus(i, tierBeginIndex, tierEndIndex);
      }

      SaveChallengLevels();
    }

    /// <summary>
    /// Besides the array, writes a digit string of the enum values under a fixed key, e.g.
    /// [COMPLETED, UNLOCKED, LOCKED] gives "210".
    /// </summary>
    public void SaveChallengLevels()
    {
      CoreDataSaver.SaveChallengLevels(nameOfChallenge + "ChallengeLevelsStatus", levelsStatusCache);

      String busherData = string.Empty;
      foreach (var state in levelsStatusCache)
      {
        busherData += ((int)state).ToString();
      }
      CoreDataProtection.WriteCheckData($"MoonChallengeLevelsStatus", busherData);
    }

    /// <summary>
    /// Branch order matters. Example with MaxAttempts 3: going from 3 to 1 adds two timers, from 1
    /// to 3 deletes all of them, and from 1 to 2 clears one.
    /// </summary>
    private void addLivesNotification(int oldLives, int newLives)
    {
      Debug.LogFormat("(1f8c92) addLivesNotification, oldLives:{0}, newLives:{1}", oldLives, newLives);

      if (oldLives > newLives && newLives < MaxAttempts)
      {
        // Attempts was subtract
        addTimers(oldLives, newLives);
      }
      else if (newLives == MaxAttempts)
      {
        // Attepts filling
        deleteAllTimers(oldLives, newLives);
      }
      else if (oldLives < newLives)
      {
        // Attempts was added
        clearLastTimers(oldLives, newLives);
      }
    }

    /// <summary>
    /// Replaces the pending notification with one timed to the longest remaining refill alarm, when
    /// all attempts are back.
    /// </summary>
    public void UpdateNotifiaction()
    {
      Debug.Log("updateNotifiaction");
      NotificationManager.CancelNotificationBuId(nameOfChallenge + "Attempts");
      float biggestLeftTime = 0;
      bool anyAlarmsWasActive = false;
      for (int i = 1; i <= MaxAttempts; ++i)
      {
        string timerID = nameOfChallenge + "Attempts" + i;
        if (GlobalTimeCounter.AlarmIsActive(timerID))
        {
          anyAlarmsWasActive = true;
          float leftTime = GlobalTimeCounter.GetLeftTime(timerID);
          biggestLeftTime = leftTime > biggestLeftTime ? leftTime : biggestLeftTime;
        }
      }
      if (anyAlarmsWasActive)
      {
        Debug.Log("anyAlarmsWasActive " + nameOfChallenge + "Attempts time: " + biggestLeftTime);
        NotificationManager.SetOnesNotification(
            nameOfChallenge + "Attempts",
            TextPresets.Get(TextPresets.All_daily_challenge_attempts_restored_Good_luck),
            biggestLeftTime
        );
      }
    }

    /// <summary>
    /// Each lost attempt takes the first free slot. Its duration is the longest remaining timer
    /// plus Life_spawntime, so refills run one after another. Example: with a 600 s spawn time and
    /// one timer at 200 s, the new timer gets 800 s. The PlayerPrefs marker tells the alarm
    /// handlers to give an attempt back. When no slot is free, nothing is added.
    /// </summary>
    private void addTimers(int oldLives, int newLives)
    {
      Debug.LogFormat("(79544c) addTimers, oldLives:{0}, newLives:{1}", oldLives, newLives);

      for (int i = 0; i < oldLives - newLives; ++i)
      {
        float maxLeftTime = 0;
        int freeTimerId = 0;
        for (int j = 1; j <= MaxAttempts; ++j)
        {
          string timerID = nameOfChallenge + "Attempts" + j;
          if (GlobalTimeCounter.AlarmIsActive(timerID))
          {
            float leftTime = GlobalTimeCounter.GetLeftTime(timerID);
            if (maxLeftTime < leftTime)
            {
              maxLeftTime = leftTime;
            }
          }
          else if (freeTimerId == 0)
          {
            freeTimerId = j;
          }
        }

        if (freeTimerId != 0)
        {
          var timerIDLast = nameOfChallenge + "Attempts" + freeTimerId;
          float time = maxLeftTime + TimerPresets.Life_spawntime;
          GlobalTimeCounter.AddNewAlarm(timerIDLast, time, true);
          PlayerPrefs.SetInt(timerIDLast, MaxAttempts);
          Debug.LogFormat("(5e902b) Create new alarm. timerID:{0}, time:{1}", timerIDLast, time);
        }
      }
    }

    /// <summary>
    /// Removes every slot's alarm and marker; an exception in one slot is logged and the loop goes
    /// on.
    /// </summary>
    private void deleteAllTimers(int oldLives, int newLives)
    {
      Debug.LogFormat("(281dc4) deleteAllTimers, oldLives:{0}, newLives:{1}", oldLives, newLives);
      for (int i = 1; i <= MaxAttempts; ++i)
      {
        try
        {
          string timerID = nameOfChallenge + "Attempts" + i;
          GlobalTimeCounter.DeleteAlarm(timerID);
          PlayerPrefs.DeleteKey(timerID);
        }
        catch (Exception e)
        {
          Debug.LogError("(145261) Daily challenge data: " + e.Message);
        }
      }
    }

    /// <summary>
    /// When the count of missing attempts already equals the active timers (e.g. max 3, one timer,
    /// two attempts), nothing is removed. Otherwise, for each attempt gained, the timer with the
    /// most time left is deleted.
    /// </summary>
    private void clearLastTimers(int oldLives, int newLives)
    {
      Debug.LogFormat("(25e26c) clearLastTimers, oldLives:{0}, newLives:{1}", oldLives, newLives);

      int countOfTimers = 0;
      for (int i = 1; i <= MaxAttempts; ++i)
      {
        var timerId = nameOfChallenge + "Attempts" + i;
        if (GlobalTimeCounter.AlarmIsActive(timerId))
        {
          countOfTimers++;
        }
      }
      Debug.LogFormat("(59d355) countOfTimers:{0}, MaxAttempts:{1}, newLives{2}", countOfTimers, MaxAttempts, newLives);

      if (Math.Abs(MaxAttempts - countOfTimers) == newLives)
      {
        return;
      }

      // Find and delete biggest leftTimer
      for (int i = 0; i < newLives - oldLives; ++i)
      {
        float maxLeftTime = 0;
        int deleteId = 0;
        for (int j = 1; j <= MaxAttempts; ++j)
        {
          string timerID = nameOfChallenge + "Attempts" + j;
          if (GlobalTimeCounter.AlarmIsActive(timerID))
          {
            float leftTime = GlobalTimeCounter.GetLeftTime(timerID);
            if (leftTime > maxLeftTime)
            {
              maxLeftTime = leftTime;
              deleteId = j;
            }
          }
        }
        try
        {
          var deleteTimerId = nameOfChallenge + "Attempts" + deleteId;
          Debug.Log("(824545) Delete alarm. timerID:" + deleteTimerId);
          if (GlobalTimeCounter.AlarmIsActive(deleteTimerId))
          {
            GlobalTimeCounter.DeleteAlarm(deleteTimerId);
          }
          if (PlayerPrefs.HasKey(deleteTimerId))
          {
            PlayerPrefs.DeleteKey(deleteTimerId);
          }
        }
        catch (Exception e)
        {
          Debug.LogError("Daily challanfe data: " + e.Message);
        }
      }
    }

    /// <summary>
    /// Keeps the active slot with the smallest time left; stays 0 when no alarm is active.
    /// </summary>
    private void calculateLastLives()
    {
      Debug.Log("(894e95-31657c) calculateLastLives");
      float minLeftTime = float.MaxValue;
      lastActiveTimer = 0;
      for (int i = 1; i <= MaxAttempts; ++i)
      {
        string timerID = nameOfChallenge + "Attempts" + i;
        if (GlobalTimeCounter.AlarmIsActive(timerID))
        {
          float leftTime = GlobalTimeCounter.GetLeftTime(timerID);
          if (leftTime < minLeftTime)
          {
            minLeftTime = leftTime;
            lastActiveTimer = i;
          }
        }
      }
      Debug.Log("(894e95-79f156) calculateLastLives, lastActiveTimer:" + lastActiveTimer);
    }

    /// <summary>
    /// Only an exact slot id whose marker is still present gives an attempt back; deleting the
    /// marker stops checkAlarms from counting it again.
    /// </summary>
    private void onAlarmAction(string alarmID)
    {
      if (alarmID.Contains(nameOfChallenge + "Attempts"))
      {
        for (var i = 1; i <= MaxAttempts; i++)
        {
          var livesID = nameOfChallenge + "Attempts" + i;
          if (alarmID.Equals(livesID))
          {
            if (PlayerPrefs.HasKey(livesID))
            {
              Attempts++;

              PlayerPrefs.DeleteKey(livesID);
              PlayerPrefs.Save();
            }
          }
        }
      }
    }

    /// <summary>
    /// Handles timers that ran out while no alarm callback fired: an inactive alarm whose marker is
    /// still set gives its attempt back.
    /// </summary>
    private void checkAlarms()
    {
      for (var i = 1; i <= MaxAttempts; i++)
      {
        var livesID = nameOfChallenge + "Attempts" + i;

        if (!GlobalTimeCounter.AlarmIsActive(livesID) && PlayerPrefs.HasKey(livesID))
        {
          Attempts++;
          PlayerPrefs.DeleteKey(livesID);
          PlayerPrefs.Save();
        }
      }
    }
    #endregion
  }
}
