/*
 * Gathers the player's local progress (PlayerPrefs values, CoreData statistics, levels, rover
 * parts, currencies, trophies, equipment) into a DataItem.SyncDataPacket, and writes a received
 * packet back into those same stores. The two GetJSonSyncData overloads read everything through
 * the private generate helpers. ApplyNewData runs a fixed sequence of private update and upload
 * steps, each of which replaces or overwrites one area and persists it through CoreDataSaver or
 * PlayerPrefs. ClearSyncData applies a minimal packet in clearing mode, deletes the remaining keys
 * and reloads all data. The dictionary keys written by each generate helper must match the keys
 * its upload counterpart looks up, because the packet carries loosely typed values that the
 * Convert helpers parse back, falling back to defaults.
 */
namespace RC
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using SDK;

	public class CoreDataSync
	{
        /// <summary>
        /// Result of isNewVersion: how a profile's game version relates to service_GVer. New (-1)
        /// means the profile was written by a later version than this build, Old (1) by an earlier
        /// one, and Current (0) means they are equal.
        /// </summary>
        public enum Version
        {
            New = -1,
            Current = 0,
            Old = 1,
		}

        #region Service data

        /// <summary>
        /// Builds no identifier here; it logs and returns an empty string, so service_IDFA-style
        /// callers receive "".
        /// </summary>
        public static string GetDeviceIDFA()
        {
            string deviceIdfa = string.Empty;
            UnityEngine.Debug.Log("DeviceIDFA: " + deviceIdfa);
            return deviceIdfa;
        }

        /// <summary>
        /// Returns an empty string after logging it; service_Country reads this, so the country
        /// sent in packets is empty with this code.
        /// </summary>
        public static string GetDeviceLocation()
        {
            string deviceLocation = string.Empty;
            UnityEngine.Debug.Log("DeviceLocation: " + deviceLocation);
            return deviceLocation;
        }

        //Game version controll
        public static string service_GVer
        {
            // The build's own version. isNewVersion splits it on '.' and compares it part by part
            // with a packet's version, and it is written into every packet, so changing it changes
            // how older and newer profiles are classified.
            get { return "1.22"; }
        }

        //Game center user id
        public static string service_GCUserID
        {
            get { return GameCenterSDK.GetUserID(); }
        }

        //Game center user id old
        public static string service_OldGCUserID
        {
            // Kept in PlayerPrefs under "OldGCUserID"; an empty string is returned when the key
            // has never been written.
            get { return UnityEngine.PlayerPrefs.GetString("OldGCUserID", string.Empty); }
            set { UnityEngine.PlayerPrefs.SetString("OldGCUserID", value); }
        }

        //Game center user name
        public static string service_GCUserName
        {
            get { return GameCenterSDK.GetUserName(); }
        }

        //User DevicesID
        public static string service_DeviceID
        {
            // Unity's per-device identifier; it is also passed to the short packet constructor in
            // ClearSyncData.
            get { return UnityEngine.SystemInfo.deviceUniqueIdentifier; }
        }

        //updating version controll
        public static ulong service_lastSyncID
        {
            get
            {
                // Stored as a string because PlayerPrefs has no 64-bit integer type; the default
                // "0" yields 0 on first run, while a stored non-numeric string would make
                // Convert.ToUInt64 throw.
                return System.Convert.ToUInt64(
                    UnityEngine.PlayerPrefs.GetString("lastSyncID", "0"));
            }

            set
            {
                UnityEngine.PlayerPrefs.SetString("lastSyncID", value.ToString());
            }
        }

        public static string service_lastSyncData
        {
            get
            {
                // Opaque sync data last received from a packet; uploadServiceData overwrites it
                // and both GetJSonSyncData overloads send it back unchanged.
                return UnityEngine.PlayerPrefs.GetString("lastSyncData", string.Empty);
            }

            set
            {
                UnityEngine.PlayerPrefs.SetString("lastSyncData", value);
            }
        }

		//User country
		public static string service_Country {
			// Delegates to GetDeviceLocation, which returns an empty string.
			get { return GetDeviceLocation(); }
		}

		//User language
		public static string service_Language {
			// The SystemLanguage enum name, e.g. "English", not a language code.
			get { return UnityEngine.Application.systemLanguage.ToString(); }
		}

        //User IDFA
        public static string service_IDFA
        {
            get { return string.Empty; }
        }

        //The identifier for push notification
        public static string service_DevicePushToken
        {
            get { return HelpshiftSDK.GetDeviceToken(); }
        }

        #endregion Service data

        #region Core data sync
        /// <summary>
        /// Builds a full packet for the signed-in Game Center user. Tutorial flags, the spin flag
        /// and garage slot states come straight from PlayerPrefs with 0 as default; statistics come
        /// from CoreData.MainData; levels, parts, currencies, trophies, trophy tasks and equipment
        /// come from the generate helpers. The argument order must match the SyncDataPacket
        /// constructor, and the overload below passes the same list in the same order.
        /// </summary>
        public static DataItem.SyncDataPacket GetJSonSyncData()
		{
            var splashTutorial1 = UnityEngine.PlayerPrefs.GetInt("splashTutorial_1", 0);
            var splashTutorial2 = UnityEngine.PlayerPrefs.GetInt("splashTutorial_2", 0);

            var wereGivenSpin = UnityEngine.PlayerPrefs.GetInt("WereGivenSpin", 0);

            var garageSlotState1 = UnityEngine.PlayerPrefs.GetInt("GarageSlotState1", 0);
            var garageSlotState2 = UnityEngine.PlayerPrefs.GetInt("GarageSlotState2", 0);
            var garageSlotState3 = UnityEngine.PlayerPrefs.GetInt("GarageSlotState3", 0);

            // Read from PlayerPrefsX as an int array and copied into a new List for the packet.
            var moonChallengeLevelsStatus = PlayerPrefsX.GetIntArray("MoonChallengeLevelsStatus");

            var syncDataPacket = new DataItem.SyncDataPacket(
                        service_GVer,
                        service_GCUserID,
                        service_GCUserName,
                        service_DeviceID,
                        service_Language,
                        service_Country,
                        service_IDFA,
                        service_DevicePushToken,
                        service_lastSyncData,
                        service_lastSyncID,
                        (ulong)CoreData.MainData.TotalGameTime.Ticks,
                        splashTutorial1,
                        splashTutorial2,
                        garageSlotState1,
                        garageSlotState2,
                        garageSlotState3,
                        CoreData.MainData.SeqiAP,
                        CoreData.MainData.CountOfStartingGame,
                        CoreData.MainData.TotalRaceCount,
                        CoreData.MainData.MoneyiAP,
                        wereGivenSpin,
                        CoreDataSocial.Tournament.OldRecord,
                        generateAllLevelSyncData(),
                        generateAllPartsSyncData(),
                        generateCurrencySyncData(),
                        generateAllTrophySyncData(),
                        generateAllTrophyTaskSyncData(),
                        CoreData.CompletedSpecialEvents,
                        generateAllPurchasedItemsData(),
                        generateAllViewedItemsData(),
                        new List<int>(ChallengeData.TotalCountOfTry),
						new List<int>(moonChallengeLevelsStatus));
            return syncDataPacket;
        }

        /// <summary>
        /// Same packet as the parameterless overload, except that the user ID is supplied by the
        /// caller and the user name is the fixed text "Noname" instead of the Game Center values.
        /// Any field added to one overload must be added to the other in the same position.
        /// </summary>
        public static DataItem.SyncDataPacket GetJSonSyncData(string GCUserID)
        {
            var splashTutorial1 = UnityEngine.PlayerPrefs.GetInt("splashTutorial_1", 0);
            var splashTutorial2 = UnityEngine.PlayerPrefs.GetInt("splashTutorial_2", 0);

            var wereGivenSpin = UnityEngine.PlayerPrefs.GetInt("WereGivenSpin", 0);

            var garageSlotState1 = UnityEngine.PlayerPrefs.GetInt("GarageSlotState1", 0);
            var garageSlotState2 = UnityEngine.PlayerPrefs.GetInt("GarageSlotState2", 0);
            var garageSlotState3 = UnityEngine.PlayerPrefs.GetInt("GarageSlotState3", 0);

            var moonChallengeLevelsStatus = PlayerPrefsX.GetIntArray("MoonChallengeLevelsStatus");
            
            var syncDataPacket = new DataItem.SyncDataPacket(
                        service_GVer,
                        GCUserID,
                        "Noname",
                        service_DeviceID,
                        service_Language,
                        service_Country,
                        service_IDFA,
                        service_DevicePushToken,
                        service_lastSyncData,
                        service_lastSyncID,
                        (ulong)CoreData.MainData.TotalGameTime.Ticks,
                        splashTutorial1,
                        splashTutorial2,
                        garageSlotState1,
                        garageSlotState2,
                        garageSlotState3,
                        CoreData.MainData.SeqiAP,
                        CoreData.MainData.CountOfStartingGame,
                        CoreData.MainData.TotalRaceCount,
                        CoreData.MainData.MoneyiAP,
                        wereGivenSpin,
                        CoreDataSocial.Tournament.OldRecord,
                        generateAllLevelSyncData(),
                        generateAllPartsSyncData(),
                        generateCurrencySyncData(),
                        generateAllTrophySyncData(),
                        generateAllTrophyTaskSyncData(),
                        CoreData.CompletedSpecialEvents,
                        generateAllPurchasedItemsData(),
                        generateAllViewedItemsData(),
                        new List<int>(ChallengeData.TotalCountOfTry),
						new List<int>(moonChallengeLevelsStatus));
            return syncDataPacket;
        }

        /// <summary>
        /// Overwrites local progress with the packet. Trophies are written first, then moon
        /// missions, statistics, tutorial splashes and garage slots, then levels, parts,
        /// currencies, special events and equipment. Service data comes last, so the stored
        /// last-sync ID and data change only after all other steps have finished without throwing.
        /// clearingProfile is forwarded only to the currency step, where it deletes the stored
        /// balances first.
        /// </summary>
        public static void ApplyNewData(DataItem.SyncDataPacket syncDataPacket, bool clearingProfile = false)
        {
            uploadAllTrophySyncData(ref syncDataPacket);
            updateMoonMissionData(ref syncDataPacket);
            updateStat(ref syncDataPacket);
            updateBaseTutorialSplashes(ref syncDataPacket);
            updateBuyedGarageSlots(ref syncDataPacket);

            uploadAllLevelSyncData(ref syncDataPacket);
            uploadAllPartsSyncData(ref syncDataPacket);
            uploadCurrencySyncData(ref syncDataPacket, clearingProfile);
            uploadCompletedSpecialEvents(ref syncDataPacket);

            uploadListPurchasedEquipmentId(ref syncDataPacket);
            uploadAllViewedItemsData(ref syncDataPacket);

            uploadServiceData(ref syncDataPacket);

            // Reads service_lastSyncID after uploadServiceData, so the analytics event carries the
            // packet's sync ID together with the coin balance that was just set.
            Analytics.Instance.LogEventApplyNewSyncData(
                service_GCUserID,
                RC.Currency.CurrencyManager.GetCurrency(RC.Currency.CurrencyType.COINS).Balance,
                service_lastSyncID);
        }

        /// <summary>
        /// Resets the profile. A packet holding only version, user and device is applied in
        /// clearing mode; then the keys that apply step does not remove are deleted; finally
        /// currencies and loaded pointers are cleared and LoadAllData rebuilds the in-memory state
        /// from the now-empty PlayerPrefs.
        /// </summary>
        public static void ClearSyncData()
        {
            var syncDataPacket = new DataItem.SyncDataPacket(
                        service_GVer,
                        service_GCUserID,
                        service_GCUserName,
                        service_DeviceID);

            ApplyNewData(syncDataPacket, true);

            //Clear Core
            UnityEngine.PlayerPrefs.DeleteKey("ConstructionZone");
            UnityEngine.PlayerPrefs.DeleteKey("FirstRover");
            // Set alongside deleting the "FirstRover" and "ConstructionZone" keys so the in-memory
            // constructor state matches the cleared preferences.
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = true;

            UnityEngine.PlayerPrefs.DeleteKey("AllLevels");

            UnityEngine.PlayerPrefs.DeleteKey("DailyIndex");
            UnityEngine.PlayerPrefs.DeleteKey("MoonChallengeLevelsStatus");

            // Deleted explicitly because updateBuyedGarageSlots can only set these slots to 1 and
            // never resets them.
            UnityEngine.PlayerPrefs.DeleteKey("GarageSlotState1");
            UnityEngine.PlayerPrefs.DeleteKey("GarageSlotState2");
            UnityEngine.PlayerPrefs.DeleteKey("GarageSlotState3");

            UnityEngine.PlayerPrefs.DeleteKey("SeqiAP");
            UnityEngine.PlayerPrefs.DeleteKey("MoneyiAP");
            UnityEngine.PlayerPrefs.DeleteKey("countOfStartingGame");
            UnityEngine.PlayerPrefs.DeleteKey("totalCountOfRace");
            UnityEngine.PlayerPrefs.DeleteKey("DailyTotalCountOfTry");

            UnityEngine.PlayerPrefs.DeleteKey("ConstructedRovers");
            UnityEngine.PlayerPrefs.DeleteKey("SpecialEvents");
            UnityEngine.PlayerPrefs.DeleteKey("PurchasedEquipment");

            UnityEngine.PlayerPrefs.DeleteKey("WereGivenSpin");

            UnityEngine.PlayerPrefs.DeleteKey("MoonChallengeLevelsStatus");

            UnityEngine.PlayerPrefs.DeleteKey("OldTournamentRecord");

            // Part keys are deleted per PartType, using the numeric enum value as suffix, e.g.
            // "Part_3", "IsPartViewed_3" and "PropPart_3" for the part whose value is 3.
            var allParts = new List<CoreDataShop.PartType>(CoreDataShop.AllParts.Keys);
            foreach (var item in allParts)
            {
                UnityEngine.PlayerPrefs.DeleteKey("Part_" + ((int)item));
                UnityEngine.PlayerPrefs.DeleteKey("IsPartViewed_" + ((int)item));
                UnityEngine.PlayerPrefs.DeleteKey("PropPart_" + ((int)item));
            }

            foreach (var item in CoreDataShop.AllTrophies)
            {
                UnityEngine.PlayerPrefs.DeleteKey("Trophy_" + item.Key);
            }

            // Trophy tasks are cleared by enumerating every TrophyTask enum value, while trophies
            // above use the keys of CoreDataShop.AllTrophies.
            foreach (CoreDataShop.TrophyTask item in System.Enum.GetValues(typeof(CoreDataShop.TrophyTask)))
            {
                UnityEngine.PlayerPrefs.DeleteKey("TrophyTask_" + ((int)item));
            }

            //Clear Currency
            RC.Currency.CurrencyManager.ClearAllCurrency();
            CoreDataLoader.ClearAllLoadedPointer();
            // Must follow ClearAllLoadedPointer so the loader rebuilds from the cleared
            // preferences instead of keeping earlier loaded data.
            CoreDataLoader.LoadAllData();
            // The trophy manager is optional; it reloads only when an instance exists.
            if (TrophyActivityManager.Instance != null)
            {
                TrophyActivityManager.Instance.ReloadData();
            }
        }

        #region Generate Sync Data
        /// <summary>
        /// One inner dictionary per level, keyed by the LevelId string. Booleans are sent as 0 or 1
        /// so ConvertToBoolWithCheck can read them back, and the key prefixes (repmax_, repold_,
        /// acc_, unique_) are part of the key names that uploadAllLevelSyncData looks up.
        /// </summary>
        private static Dictionary<string, object> generateAllLevelSyncData()
        {
            var result = new Dictionary<string, object>();
            foreach (var item in CoreData.AllLevel)
            {
                var singleLevelDict = new Dictionary<string, object>();
                singleLevelDict.Add("LevelId", item.Value.LevelId);
				singleLevelDict.Add("repmax_RecordMileage", item.Value.RecordMileage);
                singleLevelDict.Add("repmax_RecordFlightTime", item.Value.RecordFlightTime);
                singleLevelDict.Add("repmax_UserLevel", item.Value.UserLevel);
				singleLevelDict.Add("repmax_Purchased", Convert.ToInt32(item.Value.Purchased));
				singleLevelDict.Add("repold_MaxLenght", item.Value.MaxLenght);
                singleLevelDict.Add("acc_CountOfTryKey", item.Value.CountOfTry);
                singleLevelDict.Add("repmax_WasComplete", Convert.ToInt32(item.Value.WasComplete));
                singleLevelDict.Add("unique_RecordTimePoints", item.Value.RecordTimePoint);
                singleLevelDict.Add("acc_TotalRaceStarts", item.Value.TotalRaceStarts);
                singleLevelDict.Add("acc_TotalDeathsByGazoline", item.Value.TotalDeathsByGazoline);
                singleLevelDict.Add("acc_TotalDeathsByPilotDown", item.Value.TotalDeathsByPilotDown);
                singleLevelDict.Add("acc_TotalPartsWereBrake", item.Value.TotalPartsWereBrake);
                singleLevelDict.Add("acc_TotalFinishLevelCount", item.Value.TotalFinishLevelCount);
                singleLevelDict.Add("acc_TotalCoinsCollected", item.Value.TotalCoinsCollected);
                singleLevelDict.Add("acc_TotalJerrycansCollected", item.Value.TotalJerrycansCollected);
                singleLevelDict.Add("acc_TotalFlyTime", item.Value.TotalFlyTime);
                singleLevelDict.Add("acc_TotalDistanceTravelled", item.Value.TotalDistanceTravelled);
                singleLevelDict.Add("acc_TotalDeliveredSkullFrame", item.Value.TotalDeliveredSkullFrame);
                // Keyed by the level's own LevelId rather than by the dictionary key it came from;
                // uploadAllLevelSyncData parses this string back to an int.
                result.Add(item.Value.LevelId.ToString(), singleLevelDict);
            }

            return result;
        }

        /// <summary>
        /// One entry per owned part type, keyed by the part type's numeric value as a string. The
        /// count comes from UserParts, the level from PartsLevels (0 when the part has no level
        /// entry), and the viewed flag from the "IsPartViewed_" preference, sent as 1 only when
        /// that preference is exactly 1.
        /// </summary>
        private static Dictionary<string, object> generateAllPartsSyncData()
        {
            var result = new Dictionary<string, object>();
            foreach (var item in RoverPart.GamePartData.UserParts)
            {
                var singlePartDict = new Dictionary<string, object>();
                int isViewed = UnityEngine.PlayerPrefs.GetInt("IsPartViewed_" + ((int)item.Key), 0);

                singlePartDict.Add("repmax_count", item.Value);
                if (RoverPart.GamePartData.PartsLevels.ContainsKey(item.Key))
                {
                    singlePartDict.Add("repmax_level", RoverPart.GamePartData.PartsLevels[item.Key]);
                }
                else
                {
                    singlePartDict.Add("repmax_level", 0);
                }

                singlePartDict.Add("repmax_isViewed", Convert.ToInt32(isViewed == 1));

                result.Add(((int)item.Key).ToString(), singlePartDict);
            }

            return result;
        }

        /// <summary>
        /// One balance per CurrencyType enum value, keyed as "acc_" plus the enum name, e.g.
        /// "acc_COINS"; uploadCurrencySyncData strips the prefix and parses the name back.
        /// </summary>
        private static Dictionary<string, object> generateCurrencySyncData()
        {
            var result = new Dictionary<string, object>();
            foreach (RC.Currency.CurrencyType item in System.Enum.GetValues(typeof(RC.Currency.CurrencyType)))
            {
                result.Add("acc_" + item, RC.Currency.CurrencyManager.GetCurrency(item).Balance);
            }

            return result;
        }

        /// <summary>
        /// Each trophy is stored in PlayerPrefsX as a string array of "type=value" entries. Only
        /// entries whose type is State produce an output, under "repmax_key" plus the enum name;
        /// other types leave the state at none and are skipped. Trophies with no State entry are
        /// left out of the result.
        /// </summary>
        private static Dictionary<string, object> generateAllTrophySyncData()
        {
            var result = new Dictionary<string, object>();

            foreach (var item in CoreDataShop.AllTrophies)
            {
                var trophyInfo = new Dictionary<string, object>();
                var prefsTrophyArr = PlayerPrefsX.GetStringArray("Trophy_" + item.Key);
                foreach (var prop in prefsTrophyArr)
                {
                    var keyIntValArr = prop.Split('=');
                    var trophyDataType = DataItem.TrophyData.TrophyDataType.none;
                    // The number before '=' selects the data type, e.g. an entry whose first part
                    // is the State value and second part is 2 becomes "repmax_keyState" = 2.
                    trophyDataType = (DataItem.TrophyData.TrophyDataType)Convert.ToInt32(keyIntValArr[0]);
                    var trophyState = DataItem.TrophyData.TrophyState.none;
                    switch (trophyDataType)
                    {
                        case DataItem.TrophyData.TrophyDataType.State:
                            trophyState = (DataItem.TrophyData.TrophyState)Convert.ToInt32(keyIntValArr[1]);
                            break;
                    }

                    if (trophyDataType != DataItem.TrophyData.TrophyDataType.none && 
                        trophyState != DataItem.TrophyData.TrophyState.none)
                    {
                        // Indexer assignment, so a repeated State entry in the stored array
                        // overwrites the earlier one instead of throwing.
                        trophyInfo["repmax_key" + trophyDataType] = (int)trophyState;
                    }
                }

                if (trophyInfo.Count > 0)
                    result.Add("Trophy_" + item.Key, trophyInfo);
            }

            return result;
        }

        /// <summary>
        /// Same "type=value" parsing as generateAllTrophySyncData, applied to trophy tasks, whose
        /// preference key uses the task's numeric enum value.
        /// </summary>
        private static Dictionary<string, object> generateAllTrophyTaskSyncData()
        {
            var result = new Dictionary<string, object>();

            foreach (var item in CoreDataShop.AllTrophyTask)
            {
                var trophyTaskInfo = new Dictionary<string, object>();
                var prefsTrophyTaskArr = PlayerPrefsX.GetStringArray("TrophyTask_" + ((int)item.Key));
                foreach (var prop in prefsTrophyTaskArr)
                {
                    var keyIntValArr = prop.Split('=');
                    var trophyTaskDataType = DataItem.BaseTrophyTask.TrophyTaskDataType.none;
                    trophyTaskDataType = (DataItem.BaseTrophyTask.TrophyTaskDataType)Convert.ToInt32(keyIntValArr[0]);
                    var trophyTaskState = DataItem.BaseTrophyTask.TrophyTaskState.none;
                    switch (trophyTaskDataType)
                    {
                        case DataItem.BaseTrophyTask.TrophyTaskDataType.State:
                            trophyTaskState = (DataItem.BaseTrophyTask.TrophyTaskState)Convert.ToInt32(keyIntValArr[1]);
                            break;
                    }

                    if (trophyTaskDataType != DataItem.BaseTrophyTask.TrophyTaskDataType.none && 
                        trophyTaskState != DataItem.BaseTrophyTask.TrophyTaskState.none)
                    {
                        trophyTaskInfo["repmax_key" + trophyTaskDataType] = (int)trophyTaskState;
                    }
                }

                if (trophyTaskInfo.Count > 0)
                    result.Add("TrophyTask_" + (int)item.Key, trophyTaskInfo);
            }

            return result;
        }

        /// <summary>
        /// Encodes each active equipment pack as "packType:equipmentId" with the pack type as a
        /// number.
        /// </summary>
        private static List<string> generateAllUseItemsData()
        {
            var result = new List<string>();
            foreach (var item in CoreDataShop.ActiveEquipmentPack)
            {
                result.Add(((int)item.Key) + ":" + item.Value);
            }

            return result;
        }

        private static List<int> generateAllPurchasedItemsData()
        {
            return CoreDataShop.ListPurchasedEquipmentId;
        }

        /// <summary>
        /// Only purchased equipment whose "IsEquipmentViewed_" preference is exactly 1 is reported
        /// as viewed.
        /// </summary>
        private static List<int> generateAllViewedItemsData()
        {
            var result = new List<int>();
            foreach (var item in CoreDataShop.ListPurchasedEquipmentId)
            {
                var isViewed = UnityEngine.PlayerPrefs.GetInt("IsEquipmentViewed_" + item, 0);
                if (isViewed == 1)
                {
                    result.Add(item);
                }
            }

            return result;
        }
        #endregion Generate Sync Data

        #region Apply Sync Data
        /// <summary>
        /// Compares a packet's version string with service_GVer part by part. An empty string
        /// counts as Old. In each position, a non-numeric part in the packet gives Old, and a
        /// larger number on either side decides the result. When one string runs out first, the
        /// longer one is treated as newer. Examples against "1.22": "1.22" gives Current; "1.3"
        /// compares 3 with 22 and gives Old; "1.22.1" matches two parts and, with a part left over,
        /// gives New.
        /// </summary>
        private static CoreDataSync.Version isNewVersion(string GVer)
        {
            if (GVer.Equals(string.Empty))
            {
                return CoreDataSync.Version.Old;
            }

            var IILVers = GVer.Split('.');
            var currentVers = service_GVer.Split('.');

            for (int i = 0, max = UnityEngine.Mathf.Max(IILVers.Length, currentVers.Length); i < max; i++)
            {
                if (IILVers.Length > i && currentVers.Length > i)
                {
                    int IILInt = 0;
                    if (!int.TryParse(IILVers[i], out IILInt))
                    {
                        return CoreDataSync.Version.Old;
                    }

                    int currentInt = 0;
                    // With the shown constant "1.22" this parse always succeeds; New is returned
                    // only if the build's own version contains a non-numeric part.
                    if (!int.TryParse(currentVers[i], out currentInt))
                    {
                        return CoreDataSync.Version.New;
                    }

                    if (currentInt > IILInt)
                    {
                        return CoreDataSync.Version.Old;
                    }
                    
                    if (currentInt < IILInt)
                    {
                        return CoreDataSync.Version.New;
                    }
                }
                else if (IILVers.Length > i && currentVers.Length == i)
				{
					return CoreDataSync.Version.New;
				}
				else if (IILVers.Length == i && currentVers.Length > i)
				{
					return CoreDataSync.Version.Old;
				}
            }

            return CoreDataSync.Version.Current;
        }

        /// <summary>
        /// Restores moon challenge data from the packet. The computed profile version is only
        /// written to the log. A non-empty DailyIndex stores its count, not its contents, under
        /// "DailyIndex". Level statuses are cast to ChallengeStatus values, and ApplyMoonLevels
        /// receives null when the packet has none.
        /// </summary>
        private static void updateMoonMissionData(ref DataItem.SyncDataPacket syncDataPacket)
        {
            UnityEngine.Debug.Log("(217d11) updateMoonMissionData");

            ChallengeData.ChallengeStatus[] levelStatusArr = null;

            Version versnOfProfile = isNewVersion(syncDataPacket.GVer);

            System.Collections.Generic.List<int> dailyIndex = syncDataPacket.DailyIndex;

            System.Text.StringBuilder log = new System.Text.StringBuilder(
                "(85ecf7)  updateMoonMissionData versionOfProfile : Version." + versnOfProfile.ToString());

            if (dailyIndex == null)
            {
                log.Append(", dailyIndex : null");
            }
            else if (dailyIndex.Count == 0)
            {
                log.Append(", dailyIndex.Count : 0");
            }
            else
            {
                log.Append(", dailyIndex.Count : " + dailyIndex.Count);
                UnityEngine.PlayerPrefs.SetInt("DailyIndex", dailyIndex.Count);
            }

            if (syncDataPacket.MoonLevelStatus == null)
            {
                log.Append(", syncDataPacket.MoonLevelStatus : null");
            }
            else if (syncDataPacket.MoonLevelStatus.Count == 0)
            {
                log.Append(", syncDataPacket.MoonLevelStatus.Count : 0");
            }
            else
            {
                log.Append(", syncDataPacket.MoonLevelStatus.Count : " + syncDataPacket.MoonLevelStatus.Count);
                levelStatusArr = new ChallengeData.ChallengeStatus[syncDataPacket.MoonLevelStatus.Count];
                for (int i = 0; i < syncDataPacket.MoonLevelStatus.Count; i++)
			    {
				    levelStatusArr[i] = (ChallengeData.ChallengeStatus)syncDataPacket.MoonLevelStatus[i];
			    }
            }

            if (syncDataPacket.DailyTotalCountOfTry == null)
            {
                log.Append(", syncDataPacket.DailyTotalCountOfTry : null");
            }
            else
            {
                log.Append(", syncDataPacket.DailyTotalCountOfTry.Count : " + syncDataPacket.DailyTotalCountOfTry.Count);
                ChallengeData.TotalCountOfTry = syncDataPacket.DailyTotalCountOfTry.ToArray();

                // Array.Resize pads with zeros or truncates to the number of daily levels, e.g.
                // three synced counts with five levels give [a, b, c, 0, 0].
                System.Array.Resize(ref ChallengeData.TotalCountOfTry, GameModeDaily.CountOfLevels);
            }

            UnityEngine.Debug.Log(log.ToString());

            CoreDataLoader.ApplyMoonLevels(levelStatusArr);
            // Persists the try counts; this runs even when the packet had none, saving whatever
            // ChallengeData already holds.
            CoreDataSaver.SaveMoonMissionsTotalCountOfTry();
        }

        /// <summary>
        /// Copies the packet's statistics into CoreData.MainData and the tournament record. The
        /// spin flag is stored only as 1; any other value deletes the key so later reads fall back
        /// to 0.
        /// </summary>
        private static void updateStat(ref DataItem.SyncDataPacket syncDataPacket)
        {
            CoreData.MainData.SeqiAP = syncDataPacket.SeqiAP;
            CoreData.MainData.CountOfStartingGame = syncDataPacket.CountOfStartingGame;
            CoreData.MainData.TotalRaceCount = syncDataPacket.TotalRaceCount;
            CoreData.MainData.TotalGameTime = new TimeSpan((long)syncDataPacket.TotalGameTime);
            CoreData.MainData.MoneyiAP = syncDataPacket.MoneyiAPCount;
            CoreDataSocial.Tournament.OldRecord = syncDataPacket.OldTournamentRecord;

            if (syncDataPacket.WereGivenSpin == 1)
            {
                UnityEngine.PlayerPrefs.SetInt("WereGivenSpin", 1);
            }
            else
            {
                UnityEngine.PlayerPrefs.DeleteKey("WereGivenSpin");
            }
        }

        /// <summary>
        /// Treats exactly 1 as shown; any other value deletes the key, which GetJSonSyncData then
        /// reads as 0.
        /// </summary>
        private static void updateBaseTutorialSplashes(ref DataItem.SyncDataPacket syncDataPacket)
        {
            if (syncDataPacket.Tutorial1 == 1)
            {
                UnityEngine.PlayerPrefs.SetInt("splashTutorial_1", 1);
            }
            else
            {
                UnityEngine.PlayerPrefs.DeleteKey("splashTutorial_1");
            }
            
            if (syncDataPacket.Tutorial2 == 1)
            {
                UnityEngine.PlayerPrefs.SetInt("splashTutorial_2", 1);
            }
            else
            {
                UnityEngine.PlayerPrefs.DeleteKey("splashTutorial_2");
            }
        }

        /// <summary>
        /// Replaces all in-memory levels with the packet's levels. Each field is read only if its
        /// key exists, otherwise it takes a default: 0, false or an empty list, except
        /// repold_MaxLenght, which defaults to float.MaxValue. Each level is saved as it is added,
        /// and PlayerPrefs is flushed once at the end.
        /// </summary>
        private static void uploadAllLevelSyncData(ref DataItem.SyncDataPacket syncDataPacket)
        {
            var allLevelData = syncDataPacket.AllLevelSyncData;
            CoreData.AllLevel.Clear();
            foreach (var item in allLevelData)
            {
                // A non-numeric key is logged by the helper and becomes level 0.
                var LevelID = ConvertToInt32WithCheck(item.Key);
                // The cast requires every entry to be a Dictionary<string, object>; any other
                // value type throws InvalidCastException.
                var LevelResultDict = (Dictionary<string, object>)item.Value;
                UnityEngine.Debug.Log("UploadAllLevelSyncData: LevelID: " + LevelID + " data: <" + LevelResultDict + ">");

                var mileage = KeyWasExist(ref LevelResultDict, "repmax_RecordMileage") ? ConvertToFloatWithCheck(LevelResultDict["repmax_RecordMileage"]) : 0f;
                var flightTime = KeyWasExist(ref LevelResultDict, "repmax_RecordFlightTime") ? ConvertToFloatWithCheck(LevelResultDict["repmax_RecordFlightTime"]) : 0f;
                var userLevel = KeyWasExist(ref LevelResultDict, "repmax_UserLevel") ? ConvertToInt32WithCheck(LevelResultDict["repmax_UserLevel"]) : 0;
                var purchased = KeyWasExist(ref LevelResultDict, "repmax_Purchased") ? ConvertToBoolWithCheck(LevelResultDict["repmax_Purchased"]) : false;
                var lenght = KeyWasExist(ref LevelResultDict, "repold_MaxLenght") ? ConvertToFloatWithCheck(LevelResultDict["repold_MaxLenght"]) : float.MaxValue;
                var countOfTryKey = KeyWasExist(ref LevelResultDict, "acc_CountOfTryKey") ? ConvertToInt32WithCheck(LevelResultDict["acc_CountOfTryKey"]) : 0;
                var wasComplete = KeyWasExist(ref LevelResultDict, "repmax_WasComplete") ? ConvertToBoolWithCheck(LevelResultDict["repmax_WasComplete"]) : false;
                var recordTimePoint = new List<double>(); 
                if (KeyWasExist(ref LevelResultDict, "unique_RecordTimePoints"))
                {
                    // Only list-like values are read; each element goes through ToString and
                    // double parsing, so unparseable elements become 0.
                    var RecordTimePointList = LevelResultDict["unique_RecordTimePoints"] as System.Collections.IList;
                    if (RecordTimePointList != null)
                    {    
                        recordTimePoint = RecordTimePointList.Cast<object>().Select(i=> ConvertToDoubleWithCheck(i.ToString())).ToList();
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("recordTimePoint not converted");
                    }
                }
				var totalRaceStarts = KeyWasExist(ref LevelResultDict, "acc_TotalRaceStarts") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalRaceStarts"]) : 0;
				var totalDeathsByGazoline = KeyWasExist(ref LevelResultDict, "acc_TotalDeathsByGazoline") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalDeathsByGazoline"]) : 0;
				var totalDeathsByPilotDown = KeyWasExist(ref LevelResultDict, "acc_TotalDeathsByPilotDown") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalDeathsByPilotDown"]) : 0;
				var totalPartsWereBrake = KeyWasExist(ref LevelResultDict, "acc_TotalPartsWereBrake") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalPartsWereBrake"]) : 0;
				var totalFinishLevelCount = KeyWasExist(ref LevelResultDict, "acc_TotalFinishLevelCount") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalFinishLevelCount"]) : 0;
				var totalCoinsCollected = KeyWasExist(ref LevelResultDict, "acc_TotalCoinsCollected") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalCoinsCollected"]) : 0;
				var totalJerrycansCollected = KeyWasExist(ref LevelResultDict, "acc_TotalJerrycansCollected") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalJerrycansCollected"]) : 0;
				var totalFlyTime = KeyWasExist(ref LevelResultDict, "acc_TotalFlyTime") ? ConvertToFloatWithCheck(LevelResultDict["acc_TotalFlyTime"]) : 0f;
				var totalDistanceTravelled = KeyWasExist(ref LevelResultDict, "acc_TotalDistanceTravelled") ? ConvertToFloatWithCheck(LevelResultDict["acc_TotalDistanceTravelled"]) : 0f;
				var totalDeliveredSkullFrame = KeyWasExist(ref LevelResultDict, "acc_TotalDeliveredSkullFrame") ? ConvertToInt32WithCheck(LevelResultDict["acc_TotalDeliveredSkullFrame"]) : 0;

				var newLev = new LevelData (LevelID, purchased, mileage, flightTime, lenght, userLevel,
					countOfTryKey, wasComplete, recordTimePoint, totalRaceStarts, totalDeathsByGazoline,
					totalDeathsByPilotDown, totalPartsWereBrake, totalFinishLevelCount, totalCoinsCollected,
					totalJerrycansCollected, totalFlyTime, totalDistanceTravelled, totalDeliveredSkullFrame);
                
                // Dictionary.Add throws if two packet keys parse to the same ID, e.g. "1" and
                // "01".
                CoreData.AllLevel.Add(LevelID, newLev);
                CoreDataSaver.SaveLevelByID(LevelID);
            }

            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// Clears owned parts, part levels and the new-part flags, then rebuilds them from the
        /// packet. The ContainsKey guards keep the first entry when two keys parse to the same part
        /// type. NewParts stores true for parts not yet viewed, and only viewed parts have their
        /// new flag saved as false.
        /// </summary>
        private static void uploadAllPartsSyncData(ref DataItem.SyncDataPacket syncDataPacket)
        {
            var allPartsData = syncDataPacket.AllPartsSyncData;
            RoverPart.GamePartData.UserParts.Clear();
            RoverPart.GamePartData.PartsLevels.Clear();
            RoverPart.GamePartData.NewParts.Clear();
            foreach (var item in allPartsData)
            {
                var partType = (CoreDataShop.PartType)ConvertToInt32WithCheck(item.Key);
                var LevelResultDict = (Dictionary<string, object>)item.Value;
                UnityEngine.Debug.Log("uploadAllPartsSyncData: partType: " + partType + " data: <" + LevelResultDict + ">");

                var count = KeyWasExist(ref LevelResultDict, "repmax_count") ? ConvertToInt32WithCheck(LevelResultDict["repmax_count"]) : 0;
                var level = KeyWasExist(ref LevelResultDict, "repmax_level") ? ConvertToInt32WithCheck(LevelResultDict["repmax_level"]) : 0;
                int isViewed = KeyWasExist(ref LevelResultDict, "repmax_isViewed") ? ConvertToInt32WithCheck(LevelResultDict["repmax_isViewed"]) : 0;
                
                if (!RoverPart.GamePartData.UserParts.ContainsKey(partType))
                {
                    RoverPart.GamePartData.UserParts.Add(partType, count);
                }

                if (!RoverPart.GamePartData.PartsLevels.ContainsKey(partType))
                {
                    RoverPart.GamePartData.PartsLevels.Add(partType, level);
                }

                if (!RoverPart.GamePartData.NewParts.ContainsKey(partType))
                {
                    RoverPart.GamePartData.NewParts.Add(partType, isViewed == 0);
                }

                CoreDataSaver.SavePart(partType, count);
                CoreDataSaver.SaveProperty(partType);

                if (isViewed == 1)
                {
                    CoreDataSaver.SaveIsPartNew(partType, false);
                }
            }

            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes trophies and then trophy tasks back as single-element "type=value" arrays under
        /// the packet's keys, which already include the "Trophy_" or "TrophyTask_" prefix. A
        /// missing State key stores state 0. Trophies absent from the packet are not touched here.
        /// WriteCheckData is given the same key and entry string that were just stored.
        /// </summary>
        private static void uploadAllTrophySyncData(ref DataItem.SyncDataPacket syncDataPacket)
        {
            var allTrophyData = syncDataPacket.TrophySyncData;
            foreach (var item in allTrophyData)
            {
                var trophyPrefsKey = item.Key;
                var trophyResultDict = (Dictionary<string, object>)item.Value;
                var trophyState = KeyWasExist(ref trophyResultDict, "repmax_key" + DataItem.TrophyData.TrophyDataType.State) ? ConvertToInt32WithCheck(trophyResultDict["repmax_key" + DataItem.TrophyData.TrophyDataType.State]) : 0;
                var trophyProp = new string[]{ ((int)DataItem.TrophyData.TrophyDataType.State) + "=" + ((int)trophyState) };
                UnityEngine.Debug.Log("uploadAllTrophySyncData: trophyPrefsKey: " + trophyPrefsKey + " trophyProp: <" + trophyResultDict.Count + ">");
                PlayerPrefsX.SetStringArray(trophyPrefsKey, trophyProp);
                CoreDataProtection.WriteCheckData(trophyPrefsKey, trophyProp[0].ToString());
            }

            // The same variable is reused for the trophy task dictionary; the second loop mirrors
            // the first with task types.
            allTrophyData = syncDataPacket.TrophyTaskSyncData;
            foreach (var item in allTrophyData)
            {
                var trophyTaskPrefsKey = item.Key;
                var trophyTaskResultDict = (Dictionary<string, object>)item.Value;
                var trophyTaskState = KeyWasExist(ref trophyTaskResultDict, "repmax_key" + DataItem.BaseTrophyTask.TrophyTaskDataType.State) ? ConvertToInt32WithCheck(trophyTaskResultDict["repmax_key" + DataItem.BaseTrophyTask.TrophyTaskDataType.State]) : 0;
                var trophyTaskProp = new string[]{ ((int)DataItem.BaseTrophyTask.TrophyTaskDataType.State) + "=" + ((int)trophyTaskState) };
                UnityEngine.Debug.Log("uploadAllTrophySyncData: trophyTaskPrefsKey: " + trophyTaskPrefsKey + " trophyTaskProp: <" + trophyTaskResultDict.Count + ">");
                PlayerPrefsX.SetStringArray(trophyTaskPrefsKey, trophyTaskProp);
                CoreDataProtection.WriteCheckData(trophyTaskPrefsKey, trophyTaskProp[0].ToString());
            }

            UnityEngine.PlayerPrefs.Save();
            if (TrophyActivityManager.Instance != null)
            {
                TrophyActivityManager.Instance.ReloadData();
            }
        }

        /// <summary>
        /// Sets each currency balance named in the packet. With forceClean, every stored
        /// "Currency_" balance is deleted first, so currencies missing from the packet lose their
        /// old value. Each entry is handled in its own try block: an unknown currency name is
        /// logged and skipped without stopping the others.
        /// </summary>
        private static void uploadCurrencySyncData(ref DataItem.SyncDataPacket syncDataPacket, bool forceClean = false)
        {
            var allCurrencyData = syncDataPacket.CurrencySyncData;
            if (forceClean)
            {
                foreach (RC.Currency.CurrencyType item in System.Enum.GetValues(typeof(RC.Currency.CurrencyType)))
                {
                    UnityEngine.PlayerPrefs.DeleteKey("Currency_" + item);
                }
            }

            foreach (var item in allCurrencyData)
            {
                // Removes the "acc_" prefix added by generateCurrencySyncData; Enum.Parse then
                // matches the name case-insensitively.
                var currencyStr = item.Key.Replace("acc_", string.Empty);
                try
                {
                    var curType = (RC.Currency.CurrencyType)System.Enum.Parse(typeof(RC.Currency.CurrencyType), currencyStr, true);
                    int curBalance = ConvertToInt32WithCheck(item.Value);
                    RC.Currency.CurrencyManager.SetMoney(curBalance, curType);
                    UnityEngine.PlayerPrefs.Save();

                    UnityEngine.Debug.Log("uploadAllUseItemsData equip: " + item);
                }
                catch (Exception se)
                {
                    UnityEngine.Debug.LogError("uploadCurrencySyncData: Currency " + item.Key + " not set;"+se.Message);
                }
            }
        }

        /// <summary>
        /// Clears the completed events and re-marks each event from the packet through
        /// CoreDataSaver.
        /// </summary>
        private static void uploadCompletedSpecialEvents(ref DataItem.SyncDataPacket syncDataPacket)
        {
            CoreData.CompletedSpecialEvents.Clear();
            foreach (var item in syncDataPacket.CompletedSpecialEvents)
            {
                CoreDataSaver.SetCompletedEvent(item);
            }
        }

        /// <summary>
        /// Only unlocks: a slot flag set in the packet turns a locked slot (0) into 1, and nothing
        /// here locks a slot again.
        /// </summary>
        private static void updateBuyedGarageSlots(ref DataItem.SyncDataPacket syncDataPacket)
        {
            if (syncDataPacket.GarageBuyed1 > 0 &&
                UnityEngine.PlayerPrefs.GetInt("GarageSlotState1", 0) == 0)
            {
                UnityEngine.PlayerPrefs.SetInt("GarageSlotState1", 1);
            }

            if (syncDataPacket.GarageBuyed2 > 0 &&
                UnityEngine.PlayerPrefs.GetInt("GarageSlotState2", 0) == 0)
            {
                UnityEngine.PlayerPrefs.SetInt("GarageSlotState2", 1);
            }

            if (syncDataPacket.GarageBuyed3 > 0 &&
                UnityEngine.PlayerPrefs.GetInt("GarageSlotState3", 0) == 0)
            {
                UnityEngine.PlayerPrefs.SetInt("GarageSlotState3", 1);
            }
        }

        /// <summary>
        /// Replaces the purchased equipment list with the packet's list, then removes every active
        /// pack whose equipment ID is no longer purchased. Keys are gathered first because removing
        /// from a Dictionary while enumerating it throws InvalidOperationException.
        /// LoadDefaultEquipment runs after the removal and before both lists are saved.
        /// </summary>
        private static void uploadListPurchasedEquipmentId(ref DataItem.SyncDataPacket syncDataPacket)
        {
            CoreDataShop.ListPurchasedEquipmentId = syncDataPacket.AllPurchasedItemsData;
            var toRemove = new List<CoreDataShop.EquipmentPackType>();
            foreach (var item in CoreDataShop.ActiveEquipmentPack)
            {
                if (!CoreDataShop.ListPurchasedEquipmentId.Contains(item.Value)
                    && !toRemove.Contains(item.Key))
                {
                    toRemove.Add(item.Key);
                }
            }

            foreach (var item in toRemove)
            {
                if (CoreDataShop.ActiveEquipmentPack.ContainsKey(item))
                {
                    CoreDataShop.ActiveEquipmentPack.Remove(item);
                }
            }

            toRemove.Clear();

            RC.CoreDataLoader.LoadDefaultEquipment();

            RC.CoreDataSaver.SavePurchasedEquipment();
            RC.CoreDataSaver.SaveUseEquipment();

            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// Only marks the listed equipment as viewed; equipment already marked viewed locally stays
        /// that way.
        /// </summary>
        private static void uploadAllViewedItemsData(ref DataItem.SyncDataPacket syncDataPacket)
        {
            var allViewedEquipmentId = syncDataPacket.AllViewedItemsData;
            foreach (var item in allViewedEquipmentId)
            {
                CoreDataSaver.SaveIsEquipmentNew(item, false);
            }

            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// Runs last in ApplyNewData, storing the packet's sync ID and data that the next
        /// GetJSonSyncData call will send back.
        /// </summary>
        private static void uploadServiceData(ref DataItem.SyncDataPacket syncDataPacket)
        {
            service_lastSyncID = syncDataPacket.LastSyncId;
            service_lastSyncData = syncDataPacket.LastSyncData;

            UnityEngine.PlayerPrefs.Save();
        }
        #endregion Apply Sync Data
        #endregion Core data sync

        #region Convert utils
        /// <summary>
        /// The object overloads call ToString first, so a null value throws NullReferenceException
        /// before any parsing.
        /// </summary>
        public static ulong ConvertToUInt64WithCheck(object value)
        {
            return ConvertToUInt64WithCheck(value.ToString());
        }

        /// <summary>
        /// Returns 0 and logs an error when the text is not an unsigned 64-bit number, e.g. "-1" or
        /// "".
        /// </summary>
        public static ulong ConvertToUInt64WithCheck(string value)
        {
            ulong result = 0;
            if (UInt64.TryParse(value, out result))
            {
                return result;
            }
            else
            {
                UnityEngine.Debug.LogError("Value: " + value + " not converted to UInt64");
                return result;
            }
        }

        public static int ConvertToInt32WithCheck(object value)
        {
            return ConvertToInt32WithCheck(value.ToString());
        }

        /// <summary>
        /// Returns 0 and logs an error on failure, so callers cannot tell a stored 0 from an
        /// unparseable value.
        /// </summary>
        public static int ConvertToInt32WithCheck(string value)
        {
            int result = 0;
            if (Int32.TryParse(value, out result))
            {
                return result;
            }
            else
            {
                UnityEngine.Debug.LogError("Value: " + value + " not converted to Int32");
                return result;
            }
        }

        public static bool ConvertToBoolWithCheck(object value)
        {
            return ConvertToBoolWithCheck(value.ToString());
        }

        /// <summary>
        /// Accepts only the exact strings "1" and "0", matching the 0/1 integers written by the
        /// generate helpers; anything else, including "True", logs an error and returns false.
        /// </summary>
        public static bool ConvertToBoolWithCheck(string value)
        {
            if (value.Equals("1"))
            {
                return true;
            }
            else if (value.Equals("0"))
            {
                return false;
            }
            else 
            {
                UnityEngine.Debug.LogError("Value: " + value + " not converted to bool");
                return false;
            }
        }

        public static double ConvertToDoubleWithCheck(object value)
        {
            return ConvertToDoubleWithCheck(value.ToString());
        }

        public static double ConvertToDoubleWithCheck(string value)
        {
            double result = 0.0;
            // TryParse uses the current culture, so the decimal separator it accepts follows the
            // device settings.
            if (double.TryParse(value, out result))
            {
                return result;
            }
            else
            {
                UnityEngine.Debug.LogError("Value: " + value + " not converted to double");
                return result;
            }
        }

        public static float ConvertToFloatWithCheck(object value)
        {
            return ConvertToFloatWithCheck(value.ToString());
        }

        /// <summary>
        /// Used for mileage, flight time, length, fly time and distance; failures log an error and
        /// yield 0.
        /// </summary>
        public static float ConvertToFloatWithCheck(string value)
        {
            float result = 0.0f;
            if (float.TryParse(value, out result))
            {
                return result;
            }
            else
            {
                UnityEngine.Debug.LogError("Value: " + value + " not converted to float");
                return result;
            }
        }
        #endregion Convert utils

        /// <summary>
        /// ContainsKey with a log line for every lookup, so each field read during an upload shows
        /// up in the log together with the dictionary's type name.
        /// </summary>
        public static bool KeyWasExist(ref Dictionary<string, object> data, string key)
        {
            var wasContain = data.ContainsKey(key);
            UnityEngine.Debug.Log("Key: " + key + " contains in dict: "+data + " v: "+wasContain);
            return wasContain;
        }
	}
}
