/*
 * Holds one user's synchronized game state and converts it to and from JSON text with MiniJSON.
 * The state is made of service identifiers, scalar counters, keyed dictionaries, and lists of ints
 * or strings. A packet is built in one of three ways: empty, from explicit values, or by parsing a
 * JSON string in which each field is looked up by one of the string constants declared at the top.
 * ToJSon writes the service, counter and collection fields under those same keys, while
 * ToShortJSon writes only the device id and a subset of the progress data. The parser tolerates
 * missing or mistyped keys by falling back to empty strings and empty collections.
 */
namespace RC.DataItem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>Object which contains all basic keys and logic.</summary>
    public class SyncDataPacket
    {
        // Service keys
        public const string service_GVerKey = "service_GVer";
        /// <summary>
        /// Each constant's string value, not its C# name, is the key that appears in the JSON.
        /// Changing a value stops the parser from finding data that was serialized under the
        /// previous value.
        /// </summary>
        public const string service_GCUserIDKey = "service_GCUserID";
        public const string service_GCUserNameKey = "service_GCUserName";
        public const string service_DeviceIDKey = "service_DeviceID";
        public const string service_lastSyncData = "service_lastSyncData";
        public const string service_lastSyncId = "service_lastSyncId";
        public const string service_language = "service_language";
        public const string service_country = "service_country";
        public const string service_IDFA = "service_IDFA";
        public const string service_PushToken = "service_PushToken";

        // RepMax prefix
        public const string repmax_LastSyncTime = "repmax_lastSyncTime";
        public const string acc_TotalGameTime = "acc_TotalGameTime";
        public const string acc_DailyTotalCountOfTry = "acc_DailyTotalCountOfTry"; // lobby counter
        /// <summary>
        /// The value is spelled "Statis", and the parser and both generators use that spelling, so
        /// the JSON key and the constant name differ.
        /// </summary>
        public const string repmax_MoonLevelStatus = "repmax_MoonLevelStatis"; // map levels statis
        public const string acc_MoneyiAPCount = "acc_MoneyiAPCount"; // iap counter
        public const string repmax_DailyIndexKey = "repmax_DailyIndex";

        public const string repmax_Tutorial1 = "repmax_Tutorial1";
        public const string repmax_Tutorial2 = "repmax_Tutorial2";
        public const string repmax_GarageBuyed1 = "repmax_GarageBuyed1";
        public const string repmax_GarageBuyed2 = "repmax_GarageBuyed2";
        public const string repmax_GarageBuyed3 = "repmax_GarageBuyed3";
        public const string repmax_SeqiAPKey = "repmax_SeqiAP";

        public const string repmax_WereGivenSpin = "repmax_WereGivenSpin";

        public const string repold_OldTournamentRecord = "repold_OldTournamentRecord";

        // acc prefix
        public const string acc_countOfStartingGameKey = "acc_countOfStartingGame";
        public const string acc_totalCountOfRaceKey = "acc_totalCountOfRace";

        /// <summary>
        /// The value under this key must be a JSON object for the parser to use it. The parser
        /// accepts it only as Dictionary&lt;string, object&gt; and otherwise puts an empty
        /// dictionary in its place.
        /// </summary>
        public const string acc_AllLevelsKey = "acc_AllLevels"; // hash map
        public const string ignore_LevelIdKey = "LevelId"; // pseudo key for local use, for hash map

        // acc + name
        public const string repmax_RecordMileageKey = "repmax_RecordMileage";
        public const string repmax_RecordFlightTimeKey = "repmax_RecordFlightTime";
        public const string repmax_UserLevelKey = "repmax_UserLevel";
        public const string repmax_PurchasedKey = "repmax_Purchased";
        public const string repold_MaxLenghtKey = "repold_MaxLenght";
        public const string acc_CountOfTryKey = "acc_CountOfTryKey";
        public const string repmax_WasCompleteKey = "repmax_WasComplete";

        // record time index
        public const string unique_RecordTimePointsKey = "unique_RecordTimePoints";

        // SERVICE KEYS
        public const string acc_TotalRaceStarts = "acc_TotalRaceStarts";
        public const string acc_TotalDeathsByGazoline = "acc_TotalDeathsByGazoline";
        public const string acc_TotalDeathsByPilotDown = "acc_TotalDeathsByPilotDown";
        public const string acc_TotalPartsWereBrake = "acc_TotalPartsWereBrake";
        public const string acc_TotalFinishLevelCount = "acc_TotalFinishLevelCount";
        public const string acc_TotalCoinsCollected = "acc_TotalCoinsCollected";
        public const string acc_TotalJerrycansCollected = "acc_TotalJerrycansCollected";
        public const string acc_TotalFlyTime = "acc_TotalFlyTime";
        public const string acc_TotalDistanceTravelled = "acc_TotalDistanceTravelled";
        public const string acc_TotalDeliveredSkullFrame = "acc_TotalDeliveredSkullFrame";

        // additive progress data
        public const string acc_PartNKey = "acc_PartN"; // hash, acc_Part1, acc_Part2, acc_Part3....
        public const string repmax_countKey = "repmax_count"; // skull counter
        public const string repmax_levelKey = "repmax_level"; // skull counter
        public const string repmax_isViewedKey = "repmax_isViewed"; // skull counter

        // currency keys
        public const string CurrencyKey = "Currency";
        public const string acc_coinsKey = "acc_coins";
        public const string acc_tokensKey = "acc_tokens";

        // new syncs
        public const string set_SpecialEventsKey = "set_SpecialEvents";
        public const string set_PurchasedEquipmentKey = "set_PurchasedEquipment";
        public const string set_IsEquipmentViewedKey = "set_IsEquipmentViewed";

        public const string acc_key = "acc_";
        public const string repmax_key = "repmax_key";

        /// <summary>
        /// Like acc_PartNKey, this names one top-level JSON object. This class reads and writes it
        /// only as a whole dictionary under this key, without looking at the entries inside.
        /// </summary>
        public const string acc_TrophyNKey = "acc_TrophyN"; // hash, acc_Trophy1, acc_Trophy2, acc_Trophy3....
        public const string acc_TrophyTaskNKey = "acc_TrophyTaskN"; // hash, acc_TrophyTask1, acc_TrophyTask2, acc_TrophyTask3....


        /// <summary>Service values</summary>
        public string GVer;
        public string GCUserID;
        public string GCUserName;
        /// <summary>Device who was sent the sync-order to server.
        /// Needed to manipulate sync-data between devices.
        /// If device id is match with device id from server, the package of the data will be applied.
        /// </summary>
        public string DeviceID;

        /// <summary>Information about last sending.
        /// "Device_ID + Client_Time"
        /// </summary>
        public string LastSyncData;

        /// <summary>
        /// LastSyncId and TotalGameTime are ulong while the other counters are int. All of them
        /// reach their fields through a string conversion when parsed.
        /// </summary>
        public ulong LastSyncId;
        public string Language;
        public string Country;
        public string IDFA;
        public string PushToken;

        // Common data
        public ulong TotalGameTime;
        public int Tutorial1;
        public int Tutorial2;
        public int GarageBuyed1;
        public int GarageBuyed2;
        public int GarageBuyed3;
        public int SeqiAP;
        public int CountOfStartingGame;
        public int TotalRaceCount;
        public int MoneyiAPCount;

        /// <summary>
        /// These initializers, like the collection initializers below, run before any constructor
        /// body. The JSON constructor therefore starts from zero and empty collections for anything
        /// it does not assign.
        /// </summary>
        public int WereGivenSpin = 0;
        public int OldTournamentRecord = 0;

        /* BIG GAME DATA */
        // acc_%n% some data about EACH level of a game. n = id of level
        public Dictionary<string, object> AllLevelSyncData = new Dictionary<string, object>();
        // MetaPartsDictionary (hash, acc_Part1, acc_Part2, acc_Part3....)
        public Dictionary<string, object> AllPartsSyncData = new Dictionary<string, object>();
        public Dictionary<string, object> CurrencySyncData = new Dictionary<string, object>();
        public Dictionary<string, object> TrophySyncData = new Dictionary<string, object>();
        public Dictionary<string, object> TrophyTaskSyncData = new Dictionary<string, object>();

        /// <summary>
        /// In JSON these are arrays. The int lists are rebuilt element by element from each
        /// element's string form when parsed.
        /// </summary>
        public List<string> CompletedSpecialEvents = new List<string>();
        public List<int> AllPurchasedItemsData = new List<int>();
        public List<int> AllViewedItemsData = new List<int>();
        public List<int> DailyTotalCountOfTry = new List<int>();
        /// <summary>
        /// DailyIndex has no constructor parameter. Only the JSON constructor fills it from data,
        /// and the other constructors set it themselves.
        /// </summary>
        public List<int> DailyIndex = new List<int>();
        public List<int> MoonLevelStatus = new List<int>();

        /// <summary>
        /// Sets only the four service identifiers from the arguments. Every other string becomes
        /// empty, each number zero and each collection fresh and empty, so ToJSon on a new packet
        /// writes empty values rather than nulls, apart from any null identifier passed in.
        /// </summary>
        public SyncDataPacket(string GVer, string GCUserID, string GCUserName, string DeviceID)
        {
            this.GVer = GVer;
            this.GCUserID = GCUserID;
            this.GCUserName = GCUserName;
            this.DeviceID = DeviceID;

            // initialize non default
            LastSyncData = string.Empty;
            LastSyncId = 0;

            this.Language = string.Empty;
            Country = string.Empty;
            IDFA = string.Empty;
            PushToken = string.Empty;
            TotalGameTime = 0;

            Tutorial1 = 0;
            Tutorial2 = 0;
            GarageBuyed1 = 0;
            GarageBuyed2 = 0;
            GarageBuyed3 = 0;
            SeqiAP = 0;

            CountOfStartingGame = 0;
            TotalRaceCount = 0;
            MoneyiAPCount = 0;
            WereGivenSpin = 0;
            OldTournamentRecord = 0;

            AllLevelSyncData = new Dictionary<string, object>();
            AllPartsSyncData = new Dictionary<string, object>();
            CurrencySyncData = new Dictionary<string, object>();
            TrophySyncData = new Dictionary<string, object>();
            TrophyTaskSyncData = new Dictionary<string, object>();
            CompletedSpecialEvents = new List<string>();
            AllPurchasedItemsData = new List<int>();
            AllViewedItemsData = new List<int>();
            DailyTotalCountOfTry = new List<int>();
            MoonLevelStatus = new List<int>();
        }

        /// <summary>
        /// Copies each argument into its field without validation and without copying. The
        /// dictionaries and lists are stored by reference, so later changes the caller makes to
        /// them show up in this packet and in its JSON. Null arguments stay null.
        /// </summary>
        public SyncDataPacket(string GVer, string GCUserID, string GCUserName, string DeviceID, string language, string country
            , string IDFA, string PushToken, string LastSyncData, ulong LastSyncId, ulong TotalGameTime
            , int Tutorial1, int Tutorial2, int GarageBuyed1, int GarageBuyed2, int GarageBuyed3
            , int SeqiAP, int CountOfStartingGame, int TotalRaceCount, int MoneyiAPCount, int WereGivenSpin
            , int OldTournamentRecord
            , Dictionary<string, object> AllLevelSyncData, Dictionary<string, object> AllPartsSyncData
            , Dictionary<string, object> CurrencySyncData, Dictionary<string, object> TrophySyncData, Dictionary<string, object> TrophyTaskSyncData
            , List<string> CompletedSpecialEvents, List<int> AllPurchasedItemsData, List<int> AllViewedItemsData
            , List<int> DailyTotalCountOfTry, List<int> MoonLevelStatus)
        {
            this.GVer = GVer;
            this.GCUserID = GCUserID;
            this.GCUserName = GCUserName;
            this.DeviceID = DeviceID;

            // session data
            this.LastSyncData = LastSyncData;
            this.LastSyncId = LastSyncId;

            this.Language = language;
            Country = country;
            this.IDFA = IDFA;
            this.PushToken = PushToken;

            // common data
            this.TotalGameTime = TotalGameTime;
            this.Tutorial1 = Tutorial1;
            this.Tutorial2 = Tutorial2;
            this.GarageBuyed1 = GarageBuyed1;
            this.GarageBuyed2 = GarageBuyed2;
            this.GarageBuyed3 = GarageBuyed3;
            this.SeqiAP = SeqiAP;
            this.CountOfStartingGame = CountOfStartingGame;
            this.TotalRaceCount = TotalRaceCount;
            this.MoneyiAPCount = MoneyiAPCount;
            this.WereGivenSpin = WereGivenSpin;
            this.OldTournamentRecord = OldTournamentRecord;

            // big game data
            this.AllLevelSyncData = AllLevelSyncData;
            this.AllPartsSyncData = AllPartsSyncData;
            this.CurrencySyncData = CurrencySyncData;
            this.TrophySyncData = TrophySyncData;
            this.TrophyTaskSyncData = TrophyTaskSyncData;
            this.CompletedSpecialEvents = CompletedSpecialEvents;
            this.AllPurchasedItemsData = AllPurchasedItemsData;
            this.AllViewedItemsData = AllViewedItemsData;
            this.DailyTotalCountOfTry = DailyTotalCountOfTry;
            // DailyIndex is not taken from the arguments. It always starts as a one-element list
            // holding 1.
            this.DailyIndex = new List<int>() { 1 };
            this.MoonLevelStatus = MoonLevelStatus;
        }

        /// <summary>Parse data for SyncDataPacket.</summary>
        /// <param name="jsonData">JSon data.</param>
        public SyncDataPacket(string jsonData)
        {
            // Each field is fetched by a separate call to getValueJsonDataByKey, which
            // deserializes the whole string again every time. Parse cost therefore grows with the
            // number of fields times the text length. That helper returns null instead of throwing
            // on a bad lookup. Exceptions here come from a null jsonData, the conversion helpers,
            // Cast, or an element's ToString.
            try
            {
                // A value of another JSON type is not rejected. Convert.ToString turns a number or
                // bool into its text, and an object or array into its type name.
                GVer = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_GVerKey));
                GCUserID = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_GCUserIDKey));
                GCUserName = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_GCUserNameKey));
                DeviceID = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_DeviceIDKey));
                LastSyncData = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_lastSyncData));
                // A missing key returns null here, and Convert.ToString turns it into an empty
                // string, so parsing goes on to the later fields. Short JSON has no lastSyncId.
                LastSyncId = CoreDataSync.ConvertToUInt64WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_lastSyncId)));
                Language = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_language));
                Country = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_country));
                IDFA = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_IDFA));
                PushToken = Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.service_PushToken));
                // Numeric fields pass through their string form before conversion, so the parse
                // does not depend on which numeric type the deserializer produced for the value.
                TotalGameTime = CoreDataSync.ConvertToUInt64WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_TotalGameTime)));
                Tutorial1 = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_Tutorial1)));
                Tutorial2 = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_Tutorial2)));
                GarageBuyed1 = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_GarageBuyed1)));
                GarageBuyed2 = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_GarageBuyed2)));
                GarageBuyed3 = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_GarageBuyed3)));
                SeqiAP = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_SeqiAPKey)));
                CountOfStartingGame = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_countOfStartingGameKey)));
                TotalRaceCount = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_totalCountOfRaceKey)));
                MoneyiAPCount = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_MoneyiAPCount)));
                WereGivenSpin = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_WereGivenSpin)));
                OldTournamentRecord = CoreDataSync.ConvertToInt32WithCheck(Convert.ToString(getValueJsonDataByKey(ref jsonData, SyncDataPacket.repold_OldTournamentRecord)));

                // parse data
                AllLevelSyncData = getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_AllLevelsKey) as Dictionary<string, object>;
                if (AllLevelSyncData == null)
                {
                    AllLevelSyncData = new Dictionary<string, object>();
                    Debug.LogWarning("AllLevelSyncData not converted");
                }

                AllPartsSyncData = getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_PartNKey) as Dictionary<string, object>;
                if (AllPartsSyncData == null)
                {
                    AllPartsSyncData = new Dictionary<string, object>();
                    Debug.LogWarning("AllPartsSyncData not converted");
                }

                CurrencySyncData = getValueJsonDataByKey(ref jsonData, SyncDataPacket.CurrencyKey) as Dictionary<string, object>;
                if (CurrencySyncData == null)
                {
                    CurrencySyncData = new Dictionary<string, object>();
                    Debug.LogWarning("CurrencySyncData not converted");
                }

                TrophySyncData = getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_TrophyNKey) as Dictionary<string, object>;
                if (TrophySyncData == null)
                {
                    TrophySyncData = new Dictionary<string, object>();
                    Debug.LogWarning("TrophySyncData not converted");
                }

                TrophyTaskSyncData = getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_TrophyTaskNKey) as Dictionary<string, object>;
                if (TrophyTaskSyncData == null)
                {
                    TrophyTaskSyncData = new Dictionary<string, object>();
                    Debug.LogWarning("TrophyTaskSyncData not converted");
                }

                // parse lists
                var v = getValueJsonDataByKey(ref jsonData, SyncDataPacket.set_SpecialEventsKey) as System.Collections.IList;
                if (v != null)
                {
                    // Cast<string> throws on any element that is not a string, such as a number.
                    // That exception is logged below and passed on to the caller.
                    CompletedSpecialEvents = v.Cast<string>().ToList();
                }
                if (CompletedSpecialEvents == null)
                {
                    CompletedSpecialEvents = new List<string>();
                    Debug.LogWarning("CompletedSpecialEvents not converted");
                }

                // v is reused for each list and reassigned before every check, so a previous list
                // cannot carry over into the next field.
                v = getValueJsonDataByKey(ref jsonData, SyncDataPacket.set_PurchasedEquipmentKey) as System.Collections.IList;
                if (v != null)
                {
                    // Each element is rebuilt through its string form, so a JSON number 7 and a
                    // JSON string "7" both reach the helper as the text 7. A null element makes
                    // o.ToString() throw, and the catch below logs and rethrows that exception.
                    AllPurchasedItemsData = v.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList();
                }
                if (AllPurchasedItemsData == null)
                {
                    AllPurchasedItemsData = new List<int>();
                    Debug.LogWarning("AllPurchasedItemsData not converted");
                }

                v = getValueJsonDataByKey(ref jsonData, SyncDataPacket.set_IsEquipmentViewedKey) as System.Collections.IList;
                if (v != null)
                {
                    // This list is read even though the short JSON omits its key, so parsing short
                    // JSON leaves it empty.
                    AllViewedItemsData = v.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList();
                }
                if (AllViewedItemsData == null)
                {
                    AllViewedItemsData = new List<int>();
                    Debug.LogWarning("AllViewedItemsData not converted");
                }

                v = getValueJsonDataByKey(ref jsonData, SyncDataPacket.acc_DailyTotalCountOfTry) as System.Collections.IList;
                if (v != null)
                {
                    DailyTotalCountOfTry = v.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList();
                }
                if (DailyTotalCountOfTry == null)
                {
                    DailyTotalCountOfTry = new List<int>();
                    Debug.LogWarning("DailyTotalCountOfTry not converted");
                }

                // This is the only place DailyIndex is filled from data. A parsed array replaces
                // the initializer's empty list.
                v = getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_DailyIndexKey) as System.Collections.IList;
                if (v != null)
                {
                    DailyIndex = v.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList();
                }
                if (DailyIndex == null)
                {
                    DailyIndex = new List<int>();
                    Debug.LogWarning("DailyIndex not converted");
                }

                v = getValueJsonDataByKey(ref jsonData, SyncDataPacket.repmax_MoonLevelStatus) as System.Collections.IList;
                if (v != null)
                {
                    MoonLevelStatus = v.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList();
                }
                if (MoonLevelStatus == null)
                {
                    MoonLevelStatus = new List<int>();
                    Debug.LogWarning("MoonLevelStatus not converted");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown unchanged. Construction fails as a
                // whole, and the caller never receives a partly parsed packet.
                Debug.LogError("Error converting data:" + ex.Message);
                throw;
            }
        }

        /// <summary>Generate json for sync.</summary>
        /// <returns>The json.</returns>
        public string ToJSon()
        {
            // Serializes the dictionary from generateDictSyncData and logs the complete JSON text
            // before returning it. The JSON constructor reads each of those keys back.
            var syncDataDic = generateDictSyncData();
            string resultJson = MiniJSON.Json.Serialize(syncDataDic);
            Debug.Log("GetJSonSyncData resultJson: <" + resultJson + ">");
            return resultJson;
        }

        /// <summary>
        /// Same steps as ToJSon, but over generateShortDictSyncData. The output leaves out the
        /// other service fields, TotalGameTime, the tutorial, garage and race counters, the viewed
        /// items and WereGivenSpin.
        /// </summary>
        public string ToShortJSon()
        {
            var syncDataDic = generateShortDictSyncData();
            string resultJson = MiniJSON.Json.Serialize(syncDataDic);
            Debug.Log("GetShortJSonSyncData resultJson: <" + resultJson + ">");
            return resultJson;
        }

        //=========================================================
        //                    private methods
        //=========================================================
        private Dictionary<string, object> generateDictSyncData()
        {
            // The values are the live field objects, so the dictionaries and lists are nested into
            // the output as they stand at the moment of serialization. Each key written here has a
            // matching read in the JSON constructor. A repeated key string in this initializer
            // would throw ArgumentException.
            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                // service data
                { SyncDataPacket.service_GVerKey, GVer },
                { SyncDataPacket.service_GCUserIDKey, GCUserID },
                { SyncDataPacket.service_GCUserNameKey, GCUserName },
                { SyncDataPacket.service_DeviceIDKey, DeviceID },
                { SyncDataPacket.service_lastSyncData, LastSyncData },
                { SyncDataPacket.service_lastSyncId, LastSyncId },
                { SyncDataPacket.service_language, Language },
                { SyncDataPacket.service_country, Country },
                { SyncDataPacket.service_IDFA, IDFA },
                { SyncDataPacket.service_PushToken, PushToken },

                // common data
                { SyncDataPacket.acc_TotalGameTime, TotalGameTime },
                { SyncDataPacket.repmax_Tutorial1, Tutorial1 },
                { SyncDataPacket.repmax_Tutorial2, Tutorial2 },
                { SyncDataPacket.repmax_GarageBuyed1, GarageBuyed1 },
                { SyncDataPacket.repmax_GarageBuyed2, GarageBuyed2 },
                { SyncDataPacket.repmax_GarageBuyed3, GarageBuyed3 },
                { SyncDataPacket.repmax_SeqiAPKey, SeqiAP },
                { SyncDataPacket.acc_countOfStartingGameKey, CountOfStartingGame },
                { SyncDataPacket.acc_totalCountOfRaceKey, TotalRaceCount },

                // big game data
                { SyncDataPacket.acc_AllLevelsKey, AllLevelSyncData },
                { SyncDataPacket.acc_PartNKey, AllPartsSyncData },
                { SyncDataPacket.CurrencyKey, CurrencySyncData },
                { SyncDataPacket.acc_TrophyNKey, TrophySyncData },
                { SyncDataPacket.acc_TrophyTaskNKey, TrophyTaskSyncData },

                { SyncDataPacket.set_SpecialEventsKey, CompletedSpecialEvents },
                { SyncDataPacket.set_PurchasedEquipmentKey, AllPurchasedItemsData },
                { SyncDataPacket.set_IsEquipmentViewedKey, AllViewedItemsData },
                { SyncDataPacket.acc_DailyTotalCountOfTry, DailyTotalCountOfTry }, // lobby processing
                { SyncDataPacket.acc_MoneyiAPCount, MoneyiAPCount },
                { SyncDataPacket.repmax_WereGivenSpin, WereGivenSpin },
                { SyncDataPacket.repmax_MoonLevelStatus, MoonLevelStatus },
                { SyncDataPacket.repold_OldTournamentRecord, OldTournamentRecord },
            };

            return dict;
        }

        /// <summary>
        /// A packet rebuilt from this output gets empty strings for GVer and the user fields, and
        /// default values for the counters this output does not carry.
        /// </summary>
        private Dictionary<string, object> generateShortDictSyncData()
        {
            // Each key here also appears in generateDictSyncData with the same value, so the short
            // JSON is a subset of the full one.
            Dictionary<string, object> dict = new Dictionary<string, object>()
            {
                { SyncDataPacket.service_DeviceIDKey, DeviceID },
                { SyncDataPacket.repmax_SeqiAPKey, SeqiAP },

                // big game data
                { SyncDataPacket.acc_AllLevelsKey, AllLevelSyncData },
                { SyncDataPacket.acc_PartNKey, AllPartsSyncData },
                { SyncDataPacket.CurrencyKey, CurrencySyncData },
                { SyncDataPacket.acc_TrophyNKey, TrophySyncData },
                { SyncDataPacket.acc_TrophyTaskNKey, TrophyTaskSyncData },

                { SyncDataPacket.set_SpecialEventsKey, CompletedSpecialEvents },
                { SyncDataPacket.set_PurchasedEquipmentKey, AllPurchasedItemsData },

                { SyncDataPacket.acc_DailyTotalCountOfTry, DailyTotalCountOfTry }, // lobby processing
                { SyncDataPacket.acc_MoneyiAPCount, MoneyiAPCount },
                { SyncDataPacket.repmax_MoonLevelStatus, MoonLevelStatus },
                { SyncDataPacket.repold_OldTournamentRecord, OldTournamentRecord },
            };

            return dict;
        }

        /// <summary>Gets the value of json data by key.</summary>
        /// <returns>The value json data by key.</returns>
        /// <param name="jsonSrt">Json string.</param>
        /// <param name="key">Key.</param>
        private object getValueJsonDataByKey(ref string jsonSrt, string key)
        {
            // An empty or one-character string cannot hold a JSON object, so the method returns
            // null without parsing. A null string throws NullReferenceException at Length, outside
            // the try, so that exception reaches the caller. jsonSrt is passed by ref but never
            // assigned, so the caller's string is left unchanged.
            if (jsonSrt.Length <= 1)
            {
                return null;
            }

            try
            {
                // Nothing is cached between keys. If the top level is an array, the cast throws
                // InvalidCastException. If Deserialize yields null, the cast succeeds and
                // ContainsKey throws. Both exceptions are caught below and the method returns
                // null.
                object deseriazeObject = MiniJSON.Json.Deserialize(jsonSrt);
                var paramDict = (Dictionary<string, object>)(deseriazeObject);
                // The key must match one in the parsed dictionary exactly, including case, because
                // lookup uses that dictionary's default string comparison.
                if (paramDict.ContainsKey(key))
                {
                    var value = paramDict[key];
                    // One log line is written per key found, so parsing a full packet logs each
                    // present field's value.
                    Debug.Log("GetValueJsonDataByKey key: <" + key + "> = " + value);
                    return value;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error getting jsondata by key: <" + key + ">:" + ex.Message);
            }

            // A missing key, a too-short string and any caught failure all return null, so callers
            // treat null as absent data and cannot tell these cases apart.
            return null;
        }
    }
}
