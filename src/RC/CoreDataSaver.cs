/*
 * Writes game state into Unity PlayerPrefs from CoreData, CoreDataShop, CoreDataOptions,
 * GamePartData, challenge, tournament and trophy data. Most methods save one setting, so callers
 * save only the piece they changed. Values are stored as plain ints and strings, or as int and
 * string arrays through PlayerPrefsX. Level and trophy records are encoded as "number=value"
 * strings. Level, part, property, equipment and trophy writes also pass a check string under the
 * same key to CoreDataProtection.WriteCheckData. Only SaveTimeCounter calls PlayerPrefs.Save; the
 * other methods leave flushing to disk to Unity or to callers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System;
using UnityEngine;
using RC.RoverPart;
using RC.Currency;
using RC.DataItem;

namespace RC
{
    public class CoreDataSaver
    {
        /// <summary>
        /// Casts each status to its underlying int so Array.ConvertAll in SaveChallengLevels can
        /// turn a status array into an int array for PlayerPrefsX.SetIntArray.
        /// </summary>
        static Converter<ChallengeData.ChallengeStatus, int> ToInt = delegate(ChallengeData.ChallengeStatus value)
        {
            return (int)value;
        };

        public static void SaveFuseParam(Dictionary<string, string> allFuseParam)
        {
            // Keys and values are stored as two parallel arrays. A Dictionary enumerates Keys and
            // Values in the same order, so index i of "fuseParamKey" pairs with index i of
            // "fuseParamValue".
            List<string> allFuseParamKey = new List<string>(allFuseParam.Keys);
            PlayerPrefsX.SetStringArray("fuseParamKey", allFuseParamKey.ToArray());
            List<string> allFuseParamValue = new List<string>(allFuseParam.Values);
            PlayerPrefsX.SetStringArray("fuseParamValue", allFuseParamValue.ToArray());
            // Flag set to 1 once both arrays are written. It sits apart from the arrays, which
            // tells a reader the pair exists.
            PlayerPrefs.SetInt("fuseParam", 1);
            Debug.Log("saveFuseParam complete.");
        }


        /// <summary>
        /// Save all data of current level.
        /// </summary>
        public static void SaveCurrentLevel()
        {
            // Does nothing when the game mode forbids saving or when no level is current, so none
            // of the CurrentLevel reads below run against a missing level.
            if (!CoreData.gameMode.Savable || CoreData.CurrentLevelIsNull())
                return;

            // Keeps the stored list of known level IDs free of duplicates: the ID is appended only
            // the first time the level is saved.
            List<int> allLevel = PlayerPrefsX.GetIntArray("AllLevels").ToList();
            if (!allLevel.Contains(CoreData.CurrentLevel.levelID))
                allLevel.Add(CoreData.CurrentLevel.levelID);

            // Builds a LevelData copy of every CurrentLevel field so the in-memory
            // CoreData.AllLevel cache matches what is written to PlayerPrefs.
            LevelData newLevel = new LevelData(0, false);
            newLevel.LevelId = CoreData.CurrentLevel.levelID;
            newLevel.Purchased = CoreData.CurrentLevel.purchased;
            newLevel.RecordMileage = CoreData.CurrentLevel.recordMileage;
            newLevel.RecordFlightTime = CoreData.CurrentLevel.recordFlightTime;
            newLevel.UserLevel = CoreData.CurrentLevel.userLevel;
            newLevel.MaxLenght = CoreData.CurrentLevel.maxLevelLenght;
            newLevel.CountOfTry = CoreData.CurrentLevel.countOfTry;
            newLevel.WasComplete = CoreData.CurrentLevel.missionWasComplete;
            newLevel.RecordTimePoint = CoreData.CurrentLevel.RecordTimePoint;
            newLevel.TotalRaceStarts = CoreData.CurrentLevel.totalRaceStarts;
            newLevel.TotalDeathsByGazoline = CoreData.CurrentLevel.totalDeathsByGazoline;
            newLevel.TotalDeathsByPilotDown = CoreData.CurrentLevel.totalDeathsByPilotDown;
            newLevel.TotalPartsWereBrake = CoreData.CurrentLevel.totalPartsWereBrake;
            newLevel.TotalFinishLevelCount = CoreData.CurrentLevel.totalFinishLevelCount;
            newLevel.TotalCoinsCollected = CoreData.CurrentLevel.totalCoinsCollected;
            newLevel.TotalJerrycansCollected = CoreData.CurrentLevel.totalJerrycansCollected;
            newLevel.TotalFlyTime = CoreData.CurrentLevel.totalFlyTime;
            newLevel.TotalDistanceTravelled = CoreData.CurrentLevel.totalDistanceTravelled;
            newLevel.TotalDeliveredSkullFrame = CoreData.CurrentLevel.totalDeliveredSkullFrame;

            // Each entry is "fieldNumber=value". The numbers are not in ascending order in the
            // array, and number 9 is unused; the record time points go under their own key below.
            // For example, level 5 with mileage 120 yields "1=5" and "3=120".
            string[] dataOfLevel = new string[] {
                (1 + "=" + CoreData.CurrentLevel.levelID),
                (3 + "=" + CoreData.CurrentLevel.recordMileage),
                (4 + "=" + CoreData.CurrentLevel.recordFlightTime),
                (6 + "=" + CoreData.CurrentLevel.userLevel),
                (2 + "=" + CoreData.CurrentLevel.purchased),
                (5 + "=" + CoreData.CurrentLevel.maxLevelLenght),
                (7 + "=" + CoreData.CurrentLevel.countOfTry),
                (8 + "=" + CoreData.CurrentLevel.missionWasComplete),
                (10 + "=" + CoreData.CurrentLevel.totalRaceStarts),
                (11 + "=" + CoreData.CurrentLevel.totalDeathsByGazoline),
                (12 + "=" + CoreData.CurrentLevel.totalDeathsByPilotDown),
                (13 + "=" + CoreData.CurrentLevel.totalPartsWereBrake),
                (14 + "=" + CoreData.CurrentLevel.totalFinishLevelCount),
                (15 + "=" + CoreData.CurrentLevel.totalCoinsCollected),
                (16 + "=" + CoreData.CurrentLevel.totalJerrycansCollected),
                (17 + "=" + CoreData.CurrentLevel.totalFlyTime),
                (18 + "=" + CoreData.CurrentLevel.totalDistanceTravelled),
                (19 + "=" + CoreData.CurrentLevel.totalDeliveredSkullFrame)
            };

            // Replaces any existing cache entry, so later calls to SaveLevelByID for this level
            // write these values.
            CoreData.AllLevel[CoreData.CurrentLevel.levelID] = newLevel;

            PlayerPrefsX.SetIntArray("AllLevels", allLevel.ToArray());
            // The check value for the ID list is only its element count, e.g. "3" for three saved
            // levels.
            CoreDataProtection.WriteCheckData("AllLevels", allLevel.Count.ToString());

            PlayerPrefsX.SetStringArray("Level_" + CoreData.CurrentLevel.levelID, dataOfLevel);
            // The check string concatenates array indices 0, 1, 2, 4 and 7, which are field
            // numbers 1, 3, 4, 2 and 8. For example, "1=5"+"3=120"+"4=30"+"2=True"+"8=False" gives
            // "1=53=1204=302=True8=False". A loader must rebuild the string in this same order.
            CoreDataProtection.WriteCheckData("Level_" + CoreData.CurrentLevel.levelID, dataOfLevel[0].ToString() + dataOfLevel[1].ToString() + dataOfLevel[2].ToString() +
                dataOfLevel[4].ToString() + dataOfLevel[7].ToString());

            // Each double is stored as its ToString text, one array element per time point, under
            // "RecordTimePoints_<levelID>".
            List<double> levelRecordTP = CoreData.CurrentLevel.RecordTimePoint;
            List<string> levelRecordTPValue = new List<string>();
            foreach (double tmp in levelRecordTP)
            {
                levelRecordTPValue.Add(tmp.ToString());
            }
            PlayerPrefsX.SetStringArray("RecordTimePoints_" + CoreData.CurrentLevel.levelID, levelRecordTPValue.ToArray());
        }

        /// <summary>
        /// Save all data of level by his ID
        /// </summary>
        /// <param name="levelID">Level ID</param>
        public static void SaveLevelByID(int levelID)
        {
            // Only levels already in CoreData.AllLevel can be saved. Unknown IDs return silently
            // and nothing is written.
            if (!CoreData.AllLevel.ContainsKey(levelID))
                return;

            List<int> allLevel = PlayerPrefsX.GetIntArray("AllLevels").ToList();
            if (!allLevel.Contains(levelID))
                allLevel.Add(levelID);

            // Same field numbering and order as SaveCurrentLevel, read from the cached LevelData
            // instead of CurrentLevel. This keeps the two writers interchangeable for a loader.
            string[] dataOfLevel = new string[] {(1 + "=" + CoreData.AllLevel[levelID].LevelId),
                                                 (3 + "=" + CoreData.AllLevel[levelID].RecordMileage),
                                                 (4 + "=" + CoreData.AllLevel[levelID].RecordFlightTime),
                                                 (6 + "=" + CoreData.AllLevel[levelID].UserLevel),
                                                 (2 + "=" + CoreData.AllLevel[levelID].Purchased),
                                                 (5 + "=" + CoreData.AllLevel[levelID].MaxLenght),
                                                 (7 + "=" + CoreData.AllLevel[levelID].CountOfTry),
                                                 (8 + "=" + CoreData.AllLevel[levelID].WasComplete),
                                                 (10 + "=" + CoreData.AllLevel[levelID].TotalRaceStarts),
                                                 (11 + "=" + CoreData.AllLevel[levelID].TotalDeathsByGazoline),
                                                 (12 + "=" + CoreData.AllLevel[levelID].TotalDeathsByPilotDown),
                                                 (13 + "=" + CoreData.AllLevel[levelID].TotalPartsWereBrake),
                                                 (14 + "=" + CoreData.AllLevel[levelID].TotalFinishLevelCount),
                                                 (15 + "=" + CoreData.AllLevel[levelID].TotalCoinsCollected),
                                                 (16 + "=" + CoreData.AllLevel[levelID].TotalJerrycansCollected),
                                                 (17 + "=" + CoreData.AllLevel[levelID].TotalFlyTime),
                                                 (18 + "=" + CoreData.AllLevel[levelID].TotalDistanceTravelled),
                                                 (19 + "=" + CoreData.AllLevel[levelID].TotalDeliveredSkullFrame)
            };

            PlayerPrefsX.SetIntArray("AllLevels", allLevel.ToArray());
            CoreDataProtection.WriteCheckData("AllLevels", allLevel.Count.ToString());

            PlayerPrefsX.SetStringArray("Level_" + levelID, dataOfLevel);

            // The array literal above always has 18 entries, so this test passes and the check
            // string is written. It takes the same indices 0, 1, 2, 4 and 7 as in
            // SaveCurrentLevel.
            if(dataOfLevel.Length > 7)
                CoreDataProtection.WriteCheckData("Level_" + levelID, dataOfLevel[0].ToString() + dataOfLevel[1].ToString() + dataOfLevel[2].ToString() +
                dataOfLevel[4].ToString() + dataOfLevel[7].ToString());

            List<double> levelRecordTP = CoreData.AllLevel[levelID].RecordTimePoint;
            List<string> levelRecordTPValue = new List<string>();

            foreach (double tmp in levelRecordTP)
            {
                levelRecordTPValue.Add(tmp.ToString());
            }
            PlayerPrefsX.SetStringArray("RecordTimePoints_" + levelID, levelRecordTPValue.ToArray());
        }

        /// <summary>
        /// Save property value of object by his ID.
        /// </summary>
        /// <param name="objectID">ID of object.</param>
        public static void SaveProperty(int objectID)
        {
            // Casting an int to the enum does not validate it. Any ID reaches the overload below,
            // whose PartsLevels lookup rejects unknown values.
            SaveProperty((CoreDataShop.PartType)objectID);   
        }

        /// <summary>
        /// Save property value of object by object type.
        /// </summary>
        /// <param name="typeOfObject">Type of object.</param>
        public static void SaveProperty(CoreDataShop.PartType typeOfObject)
        {
            // A part with no level entry is logged as an error and not saved, rather than writing
            // a default.
            if (!GamePartData.PartsLevels.ContainsKey(typeOfObject))
            {
                Debug.LogError("RC CoreDataSaver: Can't save property about " + typeOfObject + " because PartsLevels haven't info about this part.");
                return;
            }

            // For example, a part type with value 3 is stored under "PropPart_3". Its level is
            // written both as the value and as the check string.
            string key = string.Concat("PropPart_", (int)typeOfObject);
            PlayerPrefs.SetInt(key, GamePartData.PartsLevels[typeOfObject]);
            CoreDataProtection.WriteCheckData(key, GamePartData.PartsLevels[typeOfObject].ToString());
        }

        public static void SaveCoins()
        {
        }

        public static void SavePart(CoreDataShop.PartType type, int count)
        {
            // Stores the owned count for a part type, e.g. 2 of type 7 under "Part_7". The count's
            // text is the check string.
            string key = "Part_" + (int)type;
            PlayerPrefs.SetInt(key, count);
            CoreDataProtection.WriteCheckData(key, count.ToString());
        }

        public static void SaveIsPartNew(CoreDataShop.PartType type, bool isNew)
        {
            // Stores the inverse of isNew: 1 means the part has been viewed and 0 means it is
            // still new.
            PlayerPrefs.SetInt("IsPartViewed_" + (int)type, Convert.ToInt32(!isNew));
        }

        public static void SaveSoundEffectState()
        {
            PlayerPrefs.SetInt("SoundEffect", Convert.ToInt32(CoreDataOptions.soundEffectActive));
        }

        public static void SaveSoundMusicState()
        {
            PlayerPrefs.SetInt("SoundMusic", Convert.ToInt32(CoreDataOptions.soundMusicActive));
        }

        public static void SaveEveryplayRecordingState()
        {
            PlayerPrefs.SetInt("EveryplayRecording", Convert.ToInt32(CoreDataOptions.EveryplayEnable));
        }

        public static void SavePurchasedEquipment()
        {
            // The check string joins the purchased IDs with no separator, e.g. IDs 12 and 3 give
            // "123", in list order.
            PlayerPrefsX.SetIntArray("PurchasedEquipment", CoreDataShop.ListPurchasedEquipmentId.ToArray());

            string need = string.Empty;
            foreach (int eId in CoreDataShop.ListPurchasedEquipmentId)
                need += eId.ToString();
            CoreDataProtection.WriteCheckData("PurchasedEquipment", need);
        }

        public static void SaveUseEquipment()
        {
            List<string> activeEquipmentValues = new List<string>();
            // Each active pack is stored as "packType:value", e.g. "2:15". No check string is
            // written for this key.
            foreach (KeyValuePair<CoreDataShop.EquipmentPackType, int> activeEquipment in CoreDataShop.ActiveEquipmentPack)
                activeEquipmentValues.Add(((int)activeEquipment.Key) + ":" + activeEquipment.Value);

            PlayerPrefsX.SetStringArray("UseEquipment", activeEquipmentValues.ToArray());
        }

        public static void SaveIsEquipmentNew(int equipmentId, bool isNew)
        {
            // Inverted like SaveIsPartNew: 1 means the equipment has been viewed.
            PlayerPrefs.SetInt("IsEquipmentViewed_" + equipmentId, Convert.ToInt32(!isNew));
        }

        public static void SaveGameStopwatch()
        {
            // Stored as text through ToString, so a loader must parse the same format back.
            PlayerPrefs.SetString("GameStopwatch", CoreData.MainData.TotalGameTime.ToString());
        }

        public static void SaveCountOfRace()
        {
             PlayerPrefs.SetInt("countOfRacing", CoreData.MainData.CountOfRacing);
        }

        public static void SaveTotalCountOfRace()
        {
            PlayerPrefs.SetInt("totalCountOfRace", CoreData.MainData.TotalRaceCount);
        }

        public static void SaveCountOfClosingRateMeSplash()
        {
            PlayerPrefs.SetInt("countOfClosingRateMeSplash", CoreData.MainData.CountOfClosingRateMeSplash);
        }

        public static void SaveCountOfStartingGame()
        {
            PlayerPrefs.SetInt("countOfStartingGame", CoreData.MainData.CountOfStartingGame);
        }

        public static void SaveFirstLaunchDate()
        {
            // Stored as its ToString text under "FirstLaunchDate".
            PlayerPrefs.SetString("FirstLaunchDate", CoreData.MainData.FirstLaunchDate.ToString());
        }

        public static void SaveSeqLocationFinish()
        {
            PlayerPrefs.SetInt("seqLocationFinish", CoreData.MainData.SeqLocationFinish);
        }

        /// <summary>
        /// Save sequence of iAP
        /// </summary>
        public static void SaveSeqiAP()
        {
            PlayerPrefs.SetInt("SeqiAP", CoreData.MainData.SeqiAP);
        }

        public static void SaveMoneyiAP()
        {
            PlayerPrefs.SetInt("MoneyiAP", CoreData.MainData.MoneyiAP);
        }

        public static void SaveSeqBuyLocation()
        {
            PlayerPrefs.SetInt("SeqBuyLocation", CoreData.MainData.SeqBuyLocation);
        }

        public static void SaveConstructedRovers()
        {
            // The stored rover hashes are written as-is, in list order, as a string array.
            PlayerPrefsX.SetStringArray("ConstructedRovers", CoreData.MainData.constructedRoverHashes.ToArray());
        }

        public static void SaveConstructionZone()
        {
            // A clear preloaded zone returns early, so an empty constructor never overwrites a
            // saved zone.
            if (CoreData.CarConstructor.PreloadedRoverZoneIsClear)
                return;

            List<string> roverZone = CoreData.CarConstructor.GetRoverZoneList();
            PlayerPrefsX.SetStringArray("ConstructionZone", roverZone.ToArray());
        }

        /// <summary>
        /// Same as the overload above, but writes to the caller's slot key instead of
        /// "ConstructionZone". This lets several zones be kept side by side.
        /// </summary>
        public static void SaveConstructionZone(string SlotKey)
        {
            if (CoreData.CarConstructor.PreloadedRoverZoneIsClear)
                return;

            List<string> roverZone = CoreData.CarConstructor.GetRoverZoneList();
            PlayerPrefsX.SetStringArray(SlotKey, roverZone.ToArray());
        }

        public static void SaveMoonMissionsTotalCountOfTry()
        {
            PlayerPrefsX.SetIntArray("DailyTotalCountOfTry", ChallengeData.TotalCountOfTry);
        }

        public static void SaveMoonTodayLiveBoughtCount()
        {
            PlayerPrefs.SetInt("TodayLiveBoughtCount", ChallengeData.TodayLiveBoughtCount);
        }

        public static void SaveChallengLevels(string key, ChallengeData.ChallengeStatus[] isLevelComplete)
        {
            // Each status becomes its int value through ToInt, so the stored array has the same
            // length and order as isLevelComplete.
            PlayerPrefsX.SetIntArray(key, Array.ConvertAll(isLevelComplete, ToInt));
        }

        public static void SaveTournamentLives()
        {
            PlayerPrefs.SetInt("TourneyAttempts", GameModeTournament.TourneyData.Attempts);
        }

        public static void SaveTimeCounter(List<string> saveList, string utcNow)
        {
            PlayerPrefsX.SetStringArray("AllAlarms", saveList.ToArray());
            // The caller supplies the current time as a string. The alarms and that time are
            // stored together so they stay in step.
            PlayerPrefs.SetString("currentTimeState", utcNow);
            // "LocalTimeWasValid" is written only while NTP reports a good time. Otherwise it is
            // deleted, so an old value cannot remain next to a newer, unverified
            // "currentTimeState".
            if (NTP.IsOk)
                PlayerPrefs.SetString("LocalTimeWasValid", NTP.Instance.DateNow.ToString());
            else
                PlayerPrefs.DeleteKey("LocalTimeWasValid");
            // Forces the prefs to disk at once, so the alarms and time state do not wait for
            // Unity's own save.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Encodes the 5-row by 10-column preloaded zone as text. Each cell is
        /// "objectType:rotation|", and empty cells are "0:0|". Rows are joined by "#", e.g. a row
        /// starting with type 4 at rotation 1 begins "4:1|0:0|".
        /// </summary>
        static string roverZoneToString()
        {
            List<string> roverStr = new List<string>();
            for (int y = 0; y < 5; y++)
            {
                string strRow = string.Empty;
                for (int x = 0; x < 10; x++)
                    if (CoreData.CarConstructor.PreloadedRoverZone[y, x] == null)
                        strRow += 0 + ":" + 0 + "|";
                    else
                        strRow += (int)CoreData.CarConstructor.PreloadedRoverZone[y, x].ObjectType + ":" + (int)CoreData.CarConstructor.PreloadedRoverZone[y, x].RotatePosition + "|";
                roverStr.Add(strRow);
            }
            return String.Join("#", roverStr.ToArray());
        }

        /// <summary>
        /// Updates or adds one attribute on the child element whose "id" equals levelId. Every
        /// child must carry an "id" attribute. A matched child must already have the named
        /// attribute, since Attribute returns null when it is absent.
        /// </summary>
        static void saveAsAttribute(XElement container, string nameOfTag, int levelId, string nameOfAttribute, string value)
        {
            foreach (XElement el in container.Elements())
            {
                if (Convert.ToInt32(el.Attribute("id").Value) == levelId)
                {
                    el.Attribute(nameOfAttribute).Value = value;
                    // Stops at the first matching child, so only one element per id is changed.
                    return;
                }
            }

            // When no child matches, appends a new element holding only the id and the one
            // attribute.
            XElement leNew = new XElement(nameOfTag, 
                new XAttribute("id", levelId), 
                new XAttribute(nameOfAttribute, value));
            container.Add(leNew);
        }

        public static void SaveDailyMission(int dailyMissionIndex)
        {

        }

        public static void SaveAsteroidMission(int asteroidMissionIndex, Dictionary<CoreDataShop.PartType, int> parts)
        {

        }

        public static void SaveReceipt(string receipt)
        {
            // Receipts are numbered from 1: the stored index starts at 0 and is incremented before
            // use, so the first receipt goes to "TransactionReceipt_1".
            int indexOfReceipt = PlayerPrefs.GetInt("TransactionReceiptIndex", 0);
            indexOfReceipt++;
            PlayerPrefs.SetString("TransactionReceipt_" + indexOfReceipt, receipt);
            // The new index is saved after the receipt, so each later call writes to a fresh key
            // and never overwrites earlier receipts.
            PlayerPrefs.SetInt("TransactionReceiptIndex", indexOfReceipt);
        }

        public static void SetLastJoinDateByEventName(string eventName)
        {
            DateTime now = DateTime.Now;
            DateTime lastJoin = CoreDataLoader.GetLastJoinDateByEventName(eventName);
            // Writes only when now is later than the stored date, so the saved join date never
            // moves backward.
            if (now.CompareTo(lastJoin) > 0)
                PlayerPrefs.SetString("SpecialEventLastJoinDate_" + eventName, now.ToString());
        }

        public static void SetLootsByEventName(string eventName, Dictionary<string, bool> lootsID)
        {
            // Only the loot IDs are stored. The bool values in the dictionary are not written.
            string[] idValues = lootsID.Keys.ToArray();
            PlayerPrefsX.SetStringArray("SpecialEvent_" + eventName, idValues);
        }

        public static void SetCompletedEvent(string eventName)
        {
            // Writes only when the event is new, so the stored list holds each event name once.
            if (!CoreData.CompletedSpecialEvents.Contains(eventName))
            {
                CoreData.CompletedSpecialEvents.Add(eventName);
                PlayerPrefsX.SetStringArray("SpecialEvents", CoreData.CompletedSpecialEvents.ToArray());
            }
        }

        public static void SetNotifiedSpecialEventOnStart(string eventName)
        {
            // Reads the stored list through CoreDataLoader, appends the name if absent, and writes
            // the list back only when it changed.
            List<string> idList = CoreDataLoader.GetNotifiedSpecialEventsOnStart();
            if (!idList.Contains(eventName))
            {
                idList.Add(eventName);
                PlayerPrefsX.SetStringArray("SpecialEventsStartNotify", idList.ToArray());
            }
        }

        public static void SetTrophyData(TrophyData trData)
        {
            // A trophy record has one field, number 1, holding the state as an int. That single
            // entry is also the check string.
            string[] dataOfTr = new string[] { (1 + "=" + (int)trData.State) };

            PlayerPrefsX.SetStringArray("Trophy_" + trData.ID.ToString(), dataOfTr);
            CoreDataProtection.WriteCheckData("Trophy_" + trData.ID.ToString(), dataOfTr[0].ToString());

            Debug.Log("SetTrophyData " + trData.Name + " success");
        }

        public static void SetTrophyTaskData(BaseTrophyTask trTskData)
        {
            string[] dataOfTr = new string[] { (1 + "=" + (int)trTskData.State) };

            // The task ID is cast to int for the key, e.g. "TrophyTask_4", and the record uses the
            // same "1=state" form as trophies.
            PlayerPrefsX.SetStringArray("TrophyTask_" + ((int)trTskData.ID).ToString(), dataOfTr);
            CoreDataProtection.WriteCheckData("TrophyTask_" + ((int)trTskData.ID).ToString(), dataOfTr[0].ToString());

            Debug.Log("SetTrophyTaskData " + trTskData.ID + " success");
        }
    }
}
