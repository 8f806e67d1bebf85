/*
 * Keeps named countdown alarms and two kinds of stopwatches in static dictionaries, driven by one
 * persistent instance created through InitGlobalTimeCounter. Each LateUpdate subtracts the
 * wall-clock time since the previous frame from every alarm, fires AlarmActivate for those at or
 * below zero and advances the stopwatches by Unity's frame time. Pausing or losing focus saves the
 * alarms and the accumulated uptime. Regaining focus reloads the alarms, subtracting the time
 * spent away, measured by the local clock or, for alarms flagged for validation, by server time. A
 * NewDayAlarm is kept scheduled for local midnight and raises NewDayHasCome whenever it is
 * recreated.
 */
using RC;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using RC.SDK;

namespace RC
{
    public class GlobalTimeCounter : MonoBehaviour
    {

        /// <summary>
        /// Fired once per expired alarm with its ID; AlarmListner forwards it to its own listeners.
        /// </summary>
        public static Action<string> AlarmActivate = alarmID => { };

        public static Action<string> NewAlarmAdded = alarmID => { };

        public static Action<int> OnApplicationActive = state => { };

        public static Action NewDayHasCome = () => { };

        /// <summary>
        /// Seconds left per alarm ID. withValidationTime holds a flag for every key here, and the
        /// methods below add and remove both together, which saveAlarms and
        /// reloadingAlarmsWithValidationTime rely on when indexing it.
        /// </summary>
        private static Dictionary<string, float> allAlarms = new Dictionary<string, float>();
        private static Dictionary<string, bool> withValidationTime = new Dictionary<string, bool>();
        /// <summary>
        /// Plain stopwatches count only while the app runs; real stopwatches also gain the time
        /// spent away when alarms are reloaded.
        /// </summary>
        private static Dictionary<string, double> allStopwatches = new Dictionary<string, double>();
        private static Dictionary<string, double> allRealStopwatches = new Dictionary<string, double>();
        /// <summary>
        /// oldTime is the UTC moment of the last frame, show or hide and is used to measure alarm
        /// decrements; showApplicationTime marks when the current session began.
        /// </summary>
        private static DateTime oldTime, showApplicationTime;
        /// <summary>
        /// canLoad and canSave alternate so that repeated pause and focus callbacks load or save
        /// only once per transition: a show is honoured only after a hide or start, and a hide only
        /// after a show.
        /// </summary>
        private static bool canLoad = false, canSave = false;
        /// <summary>
        /// Snapshot of the alarm keys for the current frame, so alarms can be removed while
        /// iterating.
        /// </summary>
        private static List<string> decAlarm = new List<string>();
        private static float deltatime = 0.0f;
        private static GlobalTimeCounter instanceCache;
        private static bool reloadWithValidationTimeCache = false;
        private static bool reloadWithValidationTime {
            get {
                return reloadWithValidationTimeCache;
            }
            // Subscribes or unsubscribes the server-time retry only on an actual change, so the
            // handler is never attached twice; it needs Instance to be set.
            set {
                if (reloadWithValidationTimeCache == value)
                {
                    return;
                }
                reloadWithValidationTimeCache = value;
                if (value)
                {
                    NetworkTime.OnServerTimeHaveUpdated += Instance.reloadingAlarmsWithValidationTime;
                    return;
                }
                NetworkTime.OnServerTimeHaveUpdated -= Instance.reloadingAlarmsWithValidationTime;
            }
        }

        public static GlobalTimeCounter Instance
        {
            get
            {
                return instanceCache;
            }
        }

        /// <summary>
        /// Only the first call clones the given template and starts it; later calls are ignored.
        /// </summary>
        public static void InitGlobalTimeCounter(GlobalTimeCounter globalTimeCounter)
        {
            if (instanceCache == null)
            {
                var counter = Instantiate(globalTimeCounter);
                instanceCache = counter;
                Instance.StartTimeCounter();
            }
        }

        private GlobalTimeCounter()
        {
        }

        public void StartTimeCounter()
        {
            Debug.LogWarning("StartTimer init");
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
            // canLoad true and canSave false make the first show load the saved alarms and turn
            // any hide before it into a no-op.
            oldTime = DateTime.UtcNow;
            canLoad = true;
            canSave = false;
        }

        // Unity Update 
        private void LateUpdate()
        {
            // Real seconds since the previous frame, taken from the UTC clock rather than
            // Time.deltaTime, so alarms ignore time scale; Abs keeps a clock moved backwards from
            // adding time. Example: frames 0.02 s apart subtract 0.02 from each alarm.
            deltatime = Math.Abs((float)(oldTime - DateTime.UtcNow).TotalSeconds);
            checkAllAlarms();
            incrimentedStopwatch();
            incrimentedRealStopwatch();
            // Reset after all updates so the next frame measures only its own interval.
            oldTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Pause and focus both map onto show and hide; the canLoad/canSave flags collapse the
        /// duplicate calls from both callbacks into one.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                hideApplicationAction();
            }
            else
            {
                showApplicationAction();
            }
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                showApplicationAction();
            }
            else
            {
                hideApplicationAction();
            }
        }

        private void OnApplicationQuit()
        {
            hideApplicationAction();
        }

        private void OnDisable()
        {
            hideApplicationAction();
        }

        private void checkAllAlarms()
        {
            decAlarm.Clear();
            decAlarm = allAlarms.Keys.ToList();
            decrimentedAlarms();
            clearCompletedAlarms();
        }

        private void decrimentedAlarms()
        {
            foreach (var alarm in decAlarm)
            {
                allAlarms[alarm] -= deltatime;
            }
        }

        private void clearCompletedAlarms()
        {

            foreach (var alarm in decAlarm)
            {
                // ContainsKey is needed because an AlarmActivate handler may delete other alarms
                // from the snapshot. Removing before firing lets a handler re-add the same ID
                // without it being removed here.
                if (allAlarms.ContainsKey(alarm) && allAlarms[alarm] <= 0)
                {
                    allAlarms.Remove(alarm);
                    
                    if (withValidationTime.ContainsKey(alarm))
                    {
                        withValidationTime.Remove(alarm);
                    }
                    
                    AlarmActivate(alarm);
                    
                    // The daily alarm reschedules itself for the next local midnight and raises
                    // NewDayHasCome.
                    if (alarm.Equals("NewDayAlarm"))
                    {
                        createDailyAlarm();
                    }

                    Debug.Log("===> RC ACTIVE_ALARM: " + alarm);
                }
            }
        }

        private void incrimentedStopwatch()
        {
            var allSWKeys = allStopwatches.Keys.ToList();

            foreach (var sw in allSWKeys)
            {
                if (allStopwatches.ContainsKey(sw))
                {
                    // Advances by Unity's scaled frame time, unlike alarms, which use wall-clock
                    // time.
                    allStopwatches[sw] += Time.deltaTime;
                }
            }
        }

        private void incrimentedRealStopwatch()
        {
            var allSWKeys = allRealStopwatches.Keys.ToList();

            foreach (var sw in allSWKeys)
            {
                if (allRealStopwatches.ContainsKey(sw))
                {
                    allRealStopwatches[sw] += Time.deltaTime;
                }
            }
        }


        private void showApplicationAction()
        {
            if (canLoad)
            {
                Debug.Log("RC *Show* ApplicationAction");
                canLoad = false;
                canSave = true;
                // Reset before loadAlarms so the first LateUpdate after returning does not
                // subtract the time away a second time; loadAlarms already did.
                oldTime = DateTime.UtcNow;
                // Starts a server-time request; validated alarms use its result through
                // getTimeNotInGameByServer, possibly later through the retry handler.
                NetworkTime.RequestNTPTime();
                loadAlarms();
                showApplicationTime = DateTime.UtcNow;
                OnApplicationActive(1);
            }
        }


        private void hideApplicationAction()
        {
            if (canSave)
            {
                Debug.Log("RC *Hide* ApplicationAction");
                canSave = false;
                canLoad = true;
                oldTime = DateTime.UtcNow;
                saveAlarms();
                OnApplicationActive(0);
                DateTime now = DateTime.UtcNow;
                // Session length in ticks since the last show, clamped to zero if the clock went
                // backwards. It is added to the stored total, a tick count saved as a string: 600
                // s stored plus a 120 s session saves 720 s, i.e. 7,200,000,000 ticks.
                TimeSpan sessionUptime = now.Ticks - showApplicationTime.Ticks > 0 ? new TimeSpan(now.Ticks - showApplicationTime.Ticks) : new TimeSpan(0);
                Debug.Log("RC ApplicationUptime currentsession: " + sessionUptime.TotalSeconds);
                if (PlayerPrefs.HasKey("Globaltime.ApplicationUptime"))
                {
                    long applicationTotal = Convert.ToInt64(PlayerPrefs.GetString("Globaltime.ApplicationUptime", "0"));
                    sessionUptime = sessionUptime.Add(new TimeSpan(applicationTotal));
                }
                Debug.Log("RC ApplicationUptime total: " + sessionUptime.TotalSeconds);
                PlayerPrefs.SetString("Globaltime.ApplicationUptime", sessionUptime.Ticks.ToString());
                CoreDataSaver.SaveGameStopwatch();
                PlayerPrefs.Save();
            }
        }

        private void saveAlarms()
        {
            Debug.Log("SaveAlarms enter");
            var allalarmsString = new List<string>();
            foreach (var alarm in allAlarms)
            {
                // Each entry is the ID, seconds left and validation flag joined by '/', e.g.
                // Chest/300.5/True, which loadAlarms splits back apart.
                allalarmsString.Add(alarm.Key + "/" + alarm.Value + "/" + withValidationTime[alarm.Key]);
            }
            try
            {
                // The UTC save time stored here is what getTimeNotInGame later parses to measure
                // the time away.
                CoreDataSaver.SaveTimeCounter(allalarmsString, DateTime.UtcNow.ToString());
                Debug.Log("Alarms updated");
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        private double getTimeNotInGame()
        {
            DateTime localTime = DateTime.Parse(CoreDataLoader.GetSaveTime());
            Debug.Log("PrefsTime: " + localTime);

            if (localTime > DateTime.UtcNow)
            {
                Debug.LogWarning("You time traveler");
            }

            // Absolute gap, so a save time in the future (clock set back) still yields a positive
            // time away.
            return Math.Abs((localTime - DateTime.UtcNow).TotalSeconds);
        }

        private double getTimeNotInGameByServer()
        {
            // Returns -1 when no server time is available and -2 when the stored valid-time key is
            // missing or unparseable; callers tell these apart.
            if (!NTP.IsOk)
            {
                return -1;
            }

            DateTime nowTime = NTP.Instance.DateNow;
            DateTime prefsTime;
            if (!DateTime.TryParse(PlayerPrefs.GetString("LocalTimeWasValid"), out prefsTime))
            {
                return -2;
            }

            // Seconds between server now and the stored valid time; 120 s away gives 120, which is
            // then subtracted from each validated alarm.
            return (nowTime - prefsTime).TotalSeconds;
        }

        private void loadAlarms()
        {
            Debug.Log("LoadAlarms active");
            // The in-memory alarms are discarded and rebuilt from the saved list.
            allAlarms.Clear();
            withValidationTime.Clear();
            double deltaT = getTimeNotInGame();
            double deltaT_SRV = getTimeNotInGameByServer();
            // Without a server delta, validated alarms load with nothing subtracted, and the retry
            // handler is attached to subtract it once server time arrives.
            if (deltaT_SRV < 0)
            {
                deltaT_SRV = 0;
                reloadWithValidationTime = true;
            }
            Debug.Log("DeltaTime: " + deltaT);
            var allRealSWKeys = allRealStopwatches.Keys.ToList();

            // Real stopwatches are advanced by the local time away so they count through the
            // pause; plain stopwatches are not.
            foreach (var sw in allRealSWKeys)
            {
                allRealStopwatches[sw] += deltaT;
            }
            
            // Any parse or duplicate-ID exception ends the loop, so entries after the failing one
            // are not loaded.
            try
            {
                var allAlarmsArray = PlayerPrefsX.GetStringArray("AllAlarms").ToList();
                foreach (var item in allAlarmsArray)
                {       
                    string[] parce = item.Split('/');
                    // Two-part entries load as unvalidated; three-part ones read the flag.
                    // Example: Chest/300/True with a server delta of 120 loads as 180 s left.
                    bool isValidationTime = parce.Length == 3 && bool.Parse(parce[2]);                

                    if (parce.Length == 3 || parce.Length == 2)
                    {
                        float diffTime;
                        if (isValidationTime)
                        {
                            diffTime = (float)(Convert.ToDouble(parce[1]) - deltaT_SRV);
                        }
                        else
                        {
                            diffTime = (float)(Convert.ToDouble(parce[1]) - deltaT);
                        }
                        allAlarms.Add(parce[0], diffTime);
                        withValidationTime.Add(parce[0], isValidationTime);
                    }
                    else
                    {
                        Debug.LogError("Problem of loading alarm item");
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }       

            // Ensures the daily alarm exists; if it was not saved, a new one is scheduled and
            // NewDayHasCome fires.
            createDailyAlarm();

        }

        private void reloadingAlarmsWithValidationTime()
        {
            double deltaT_SRV = getTimeNotInGameByServer();
            // At -2 the handler stays attached and waits for a later update; at -1 it detaches,
            // and validated alarms keep their unreduced times.
            if (deltaT_SRV == -2)
            {
                return; // Server time not synked yet
            }
            reloadWithValidationTime = false;
            if (deltaT_SRV == -1)
            {
                return; // No internet
            }

            var allAlarmsKeys = allAlarms.Keys;
            var withValidationTimeAlarmsKeys = new List<string>();
            // Keys are collected first because changing dictionary values while enumerating its
            // keys would invalidate the enumerator.
            foreach (var alarm_name in allAlarmsKeys)
            {
                if (withValidationTime[alarm_name])
                {
                    withValidationTimeAlarmsKeys.Add(alarm_name);
                }
            }
            foreach (var alarm_name in withValidationTimeAlarmsKeys)
            {
                allAlarms[alarm_name] -= (float)deltaT_SRV;
            }
        }     

        private void createDailyAlarm()
        {
            if(!AlarmIsActive("NewDayAlarm"))
            {
                // Seconds until the next local midnight: at 22:30 this is 5400. NewDayHasCome
                // fires each time this schedules a new alarm.
                var tomorow = DateTime.Today.AddDays(1);
                var now = System.DateTime.Now;
                var deltaTime = tomorow - now;
                AddNewAlarm("NewDayAlarm", (float)deltaTime.TotalSeconds);
                NewDayHasCome();
            }
        }

        #region PublicMethods
        public static int GetApplicationUptime()
        {
            DateTime now = DateTime.UtcNow;
            // Same sum as in hideApplicationAction, but the session part is zero before the first
            // show, while showApplicationTime is still default.
            TimeSpan sessionUptime = showApplicationTime != default(DateTime) && now.Ticks - showApplicationTime.Ticks > 0 ? new TimeSpan(now.Ticks - showApplicationTime.Ticks) : new TimeSpan(0);
            if (PlayerPrefs.HasKey("Globaltime.ApplicationUptime"))
            {
                long applicationTotal = Convert.ToInt64(PlayerPrefs.GetString("Globaltime.ApplicationUptime", "0"));
                sessionUptime = sessionUptime.Add(new TimeSpan(applicationTotal));
            }
            return (int)sessionUptime.TotalSeconds;
        }

        /// <summary>
        /// Add new Stopwatch by stopwatchID or reset an existing one
        /// </summary>
        /// <param name="stopwatchID"></param>
        public static void AddStopwatch(string stopwatchID)
        {
            if (allStopwatches.ContainsKey(stopwatchID))
            {
                allStopwatches[stopwatchID] = 0;
            }
            else
            {
                allStopwatches.Add(stopwatchID, 0);
            }
        }

        public static void AddRealStopwatch(string stopwatchID)
        {
            if (allRealStopwatches.ContainsKey(stopwatchID))
            {
                allRealStopwatches[stopwatchID] = 0;
            }
            else
            {
                allRealStopwatches.Add(stopwatchID, 0);
            }
        }

        public static bool IsStopwatchEnabled(string stopwatchID)
        {
            return allStopwatches.ContainsKey(stopwatchID);
        }

        /// <summary>
        /// Returns 0 for unknown IDs, the same as a just-started stopwatch; IsStopwatchEnabled
        /// tells them apart.
        /// </summary>
        public static double GetTimeOfStopwatch(string stopwatchID)
        {
            return allStopwatches.ContainsKey(stopwatchID) ? allStopwatches[stopwatchID] : 0;
        }

        public static bool IsRealStopwatchEnabled(string stopwatchID)
        {
            return allRealStopwatches.ContainsKey(stopwatchID);
        }

        public static double GetTimeOfrealStopwatch(string stopwatchID)
        {
            return allRealStopwatches.ContainsKey(stopwatchID) ? allRealStopwatches[stopwatchID] : 0;
        }    

        /// <summary>
        /// Delete  stopwatch
        /// </summary>
        /// <param name="stopwatchID"></param>
        public static bool DeleteStopwatch(string stopwatchID)
        {
            if (allStopwatches.ContainsKey(stopwatchID))
            {
                return allStopwatches.Remove(stopwatchID);
            }
            else
            {
                return false;
            }

        }

        public static bool DeleteRealStopwatch(string stopwatchID)
        {
            if (allRealStopwatches.ContainsKey(stopwatchID))
            {
                return allRealStopwatches.Remove(stopwatchID);
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Ckecks if alarm exists
        /// </summary>
        /// <param name="alarmID"></param>
        /// <returns></returns>
        public static bool AlarmIsActive(string alarmID)
        {
            Debug.Log("RC GlobalTimeCounter: AlarmIsActive " + alarmID + " " + allAlarms.ContainsKey(alarmID));
            return allAlarms.ContainsKey(alarmID);
        }

        public static int CountOfAlarms
        {
            get
            {
                return allAlarms.Count;
            }
        }

        public static void ClearAllAlarms()
        {
            allAlarms.Clear();
            withValidationTime.Clear();
        }

        public static void AddNewAlarm(string alarmID, float time, bool withValidation = false)
        {
            Debug.Log("RC GlobalTimeCounter: AddNewAlarm alarmID " + alarmID + " time " + time);
            // Raised before the alarm is stored, so a handler checking AlarmIsActive sees the
            // previous state.
            NewAlarmAdded(alarmID);
            // An existing ID is overwritten with the new time and flag rather than extended.
            if (allAlarms.ContainsKey(alarmID))
            {
                allAlarms[alarmID] = time;
                withValidationTime[alarmID] = withValidation;
            }
            else
            {
                allAlarms.Add(alarmID, time);
                withValidationTime.Add(alarmID, withValidation);
            }
        }

        public static bool DeleteAlarm(string alarmID)
        {
            if (allAlarms.ContainsKey(alarmID))
            {
                withValidationTime.Remove(alarmID);
                allAlarms.Remove(alarmID);
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns -1 for unknown IDs; an alarm loaded after its time passed can hold a negative
        /// value until the next LateUpdate fires it.
        /// </summary>
        public static float GetLeftTime(string alarmID)
        {
            if (allAlarms.ContainsKey(alarmID))
            {
                return allAlarms[alarmID];
            }
            else
            {
                return -1;
            }

        }
        #endregion
    }
}
