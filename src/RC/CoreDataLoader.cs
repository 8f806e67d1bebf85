/*
 * Restores the game's lasting state from three sources. Assets under Resources fill the part,
 * equipment and trophy catalogues. Key/value tuning parameters change prices and limits.
 * PlayerPrefs entries hold the player's progress. LoadContentFromAsset fills the CoreDataShop
 * catalogues; LoadAllData then runs each progress loader once, guarded by static flags that
 * ClearAllLoadedPointer resets, and applies parameters before parts because price and upgrade
 * tables feed part loading. Many stored values are checked through CoreDataProtection.CheckData,
 * and a rejected value falls back to a default with its key deleted. Other public methods read
 * single records on demand, such as rover layouts from XML text assets and trophy states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RC.Currency;
using RC.DataItem;
using RC.DataItem.Purchase;
using RC.Level;
using RC.RoverPart;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Every member shown is static, and the Loaded flags below make each loader in LoadAllData run
    /// at most once until ClearAllLoadedPointer resets them.
    /// </summary>
    public class CoreDataLoader
    {
        /// <summary>
        /// LoadFuseParam overwrites this from the "game_coins_starting_balance" parameter, and
        /// loadCoins passes it as the default when reading the "Coins" key.
        /// </summary>
        public static int coinsStartingBalance = 100;
        /// <summary>
        /// Tournament lives used by loadTournament when no "TourneyAttempts" value has been stored.
        /// </summary>
        public static int MAX_TOURNAMENT_LIVES = 3;
        /// <summary>
        /// Set by LoadParamFromPrefs whichever parameter format it found, so LoadAllData does not
        /// apply stored parameters again on later calls.
        /// </summary>
        private static bool paramFromPrefsLoaded = false;

        /// <summary>
        /// Starts as an empty delegate so LoadContentFromAsset can invoke it with no subscribers
        /// and no null check; subscribers run before AllAssetWasLoaded becomes true.
        /// </summary>
        public static Action AllAssetWasLoadedAction = () => { };
        public static bool AllAssetWasLoaded = false;

        /// <summary>
        /// Each flag marks one LoadAllData loader as done. The loader sets it, and
        /// ClearAllLoadedPointer clears all of them except tournamentLoaded and
        /// BuildNumberWasLoaded, which therefore load once per process.
        /// </summary>
        private static bool gameStopwatchLoaded = false;
        private static bool countOfRaceLoaded = false;
        private static bool seqLocationFinishLoaded = false;
        private static bool seqiAPLoaded = false;
        private static bool seqBuyLocationLoaded = false;
        private static bool levelsLoad = false;
        private static bool coinsLoaded = false;
        private static bool partsLoaded = false;
        private static bool loadSoundEffectStateLoaded = false;
        private static bool loadSoundMusicStateLoaded = false;
        private static bool loadEveryplayRecordingStateLoaded = false;
        private static bool equipmentLoaded = false;

        private static bool constructedRoverHashesLoaded = false;
        private static bool constructionZoneLoaded = false;
        private static bool moonMissionLoaded = false;
        private static bool tournamentLoaded = false;
        private static bool videoAdInfoLoaded = false;

        private static bool completedEventsLoaded = false;
        /// <summary>
        /// Set only by LoadBuildNumber, which does nothing else.
        /// </summary>
        private static bool BuildNumberWasLoaded = false;

        /// <summary>
        /// Rebuilds a parameter dictionary from two parallel PlayerPrefsX string arrays, pairing
        /// entries by index, and applies it through LoadFuseParam; nothing happens unless the
        /// "fuseParam" key exists.
        /// </summary>
        public static void LoadFuseParamFromPrefs()
        {
            if (PlayerPrefs.HasKey("fuseParam"))
            {
                string[] fuseParamKeys = PlayerPrefsX.GetStringArray("fuseParamKey");
                string[] gameParamValues = PlayerPrefsX.GetStringArray("fuseParamValue");
                Dictionary<string, string> gameParam = new Dictionary<string, string>();
                for (int i = 0; i < fuseParamKeys.Length; ++i)
                {
                    // A key repeated in the array keeps its last value, since the indexer
                    // overwrites instead of throwing.
                    gameParam[fuseParamKeys[i]] = gameParamValues[i];
                }

                // LoadFuseParam ends by saving this same dictionary back, so replaying it from
                // prefs leaves the stored arrays equivalent.
                LoadFuseParam(gameParam);
            }
        }

        /// <summary>
        /// Applies tuning values to shared static tables in CoreData, CoreDataShop and
        /// TimerPresets. Keys without a case fall through the switch and are ignored. Each key is
        /// parsed inside its own try, so a malformed value is logged and only that key is skipped,
        /// while changes made earlier in the loop stay applied.
        /// </summary>
        public static void LoadFuseParam(Dictionary<string, string> gameParam)
        {
            // A null dictionary returns before anything is applied or saved.
            if (gameParam == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> paramPair in gameParam)
            {
                Debug.Log("Fuse param key: (" + paramPair.Key + ") value: (" + paramPair.Value + ");");

                try
                {
                    switch (paramPair.Key)
                    {
                        case "game_runs_before_rateme_dialog":
                            CoreData.RATE_ME_COUNT = Convert.ToInt32(paramPair.Value);
                            break;

                        case "game_refuel_coef":
                            // The coefficient is stored as hundredths in an int with the fraction
                            // truncated: "1.5" becomes 150 and "0.333" becomes 33.
                            CoreData.REFUEL_COEF = (int) (TextFormatter.ConvertStringToFloat(paramPair.Value)*100);
                            break;

                        case "game_coins_for_video_coef":
                            // Same hundredths scaling as the refuel coefficient: "0.25" becomes
                            // 25.
                            CoreData.GAME_COINS_FOR_VIDEO_COEF = (int) (TextFormatter.ConvertStringToFloat(paramPair.Value)*100);
                            break;

                        case "game_coins_in_box":
                            CoreDataShop.CoinsInDropBox = Convert.ToInt32(paramPair.Value);
                            break;

                        case "game_coins_for_video":
                            // Any exception from the purchase lookup or the integer parse is
                            // caught below and skips only this key.
                            CoreDataShop.Purchases[CoreDataShop.PurchaseType.WATCH_VIDEO].GameCoins.Money =
                                Convert.ToInt32(paramPair.Value);
                            break;

                        case "game_coins_starting_balance":
                            coinsStartingBalance = Convert.ToInt32(paramPair.Value);
                            break;

                        case "game_airtime_bonus":
                            CoreDataShop.CountOfCoinsPerTime = Convert.ToInt32(paramPair.Value);
                            break;

                        case "location_earth":
                            // Location keys map to fixed level IDs cast to Level.Level.LevelName;
                            // the value is a ';'-separated list of name=value settings handled by
                            // setConfigForLevel.
                            setConfigForLevel(1, paramPair.Value);
                            break;

                        case "location_mars":
                            setConfigForLevel(2, paramPair.Value);
                            break;

                        case "location_pso318":
                            setConfigForLevel(3, paramPair.Value);
                            break;

                        case "location_charon":
                            setConfigForLevel(4, paramPair.Value);
                            break;


                        // Each in-app coin pack gets its coin amount from its own key; the pack
                        // entries are read from CoreDataShop.Purchases, not created here.
                        case "iap_coins1":
                            CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_1].GameCoins.Money =
                                Convert.ToInt32(paramPair.Value);
                            break;

                        case "iap_coins2":
                            CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_2].GameCoins.Money =
                                Convert.ToInt32(paramPair.Value);
                            break;

                        case "iap_coins3":
                            CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_3].GameCoins.Money =
                                Convert.ToInt32(paramPair.Value);
                            break;

                        case "iap_coins4":
                            CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_4].GameCoins.Money =
                                Convert.ToInt32(paramPair.Value);
                            break;

                        // Each part_prices key feeds one part type; the value format, with an
                        // optional multiplier token first, is parsed in setPartPrices.
                        case "part_prices_frame":
                            setPartPrices(CoreDataShop.PartType.box_base, paramPair.Value);
                            break;

                        case "part_prices_gyroscope":
                            setPartPrices(CoreDataShop.PartType.gyroscope, paramPair.Value);
                            break;

                        case "part_prices_battery":
                            setPartPrices(CoreDataShop.PartType.battery_base, paramPair.Value);
                            break;

                        case "part_prices_turbine":
                            setPartPrices(CoreDataShop.PartType.turbine, paramPair.Value);
                            break;

                        case "part_prices_wheel_simple":
                            setPartPrices(CoreDataShop.PartType.wheel_base, paramPair.Value);
                            break;

                        case "part_prices_wheel_steel":
                            setPartPrices(CoreDataShop.PartType.wheel_steel, paramPair.Value);
                            break;

                        case "part_prices_wheel_nofriction":
                            setPartPrices(CoreDataShop.PartType.wheel_nofriction, paramPair.Value);
                            break;

                        case "part_prices_wheel_roller":
                            setPartPrices(CoreDataShop.PartType.wheel_roller, paramPair.Value);
                            break;

                        case "part_prices_accumulator":
                            setPartPrices(CoreDataShop.PartType.battery_accumulator, paramPair.Value);
                            break;

                        case "part_prices_triframe":
                            setPartPrices(CoreDataShop.PartType.corner_triframe, paramPair.Value);
                            break;

                        case "part_prices_wheel_sport":
                            setPartPrices(CoreDataShop.PartType.wheel_sport, paramPair.Value);
                            break;

                        case "part_prices_skullframe":
                            setPartPrices(CoreDataShop.PartType.box_skul, paramPair.Value);
                            break;

                        case "part_prices_hardyframe":
                            setPartPrices(CoreDataShop.PartType.box_hardy, paramPair.Value);
                            break;

                        case "part_prices_jet":
                            setPartPrices(CoreDataShop.PartType.jet, paramPair.Value);
                            break;

                        case "part_prices_exhaust":
                            setPartPrices(CoreDataShop.PartType.exhaust, paramPair.Value);
                            break;

                        case "part_prices_cornerframe":
                            setPartPrices(CoreDataShop.PartType.corner_base, paramPair.Value);
                            break;

                        // Replaces the shared upgrade price table and, with it, the maximum
                        // upgrade level.
                        case "part_upgrade_prices":
                            setUpgradePrices(paramPair.Value);
                            break;

                        // Cloth keys set prices on AllEquipComplect entries addressed by fixed
                        // IDs, so they need loadEquipmentAsset to have filled that table; a lookup
                        // that fails throws and is logged by the catch below.
                        case "cloth_price_cockpit_base":
                            CoreDataShop.AllEquipComplect[49].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_cockpit_hitech":
                            CoreDataShop.AllEquipComplect[181].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_cockpit_black":
                            CoreDataShop.AllEquipComplect[200].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_cosmonaut":
                            CoreDataShop.AllEquipComplect[120].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_hitech":
                            CoreDataShop.AllEquipComplect[119].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_astronaut":
                            CoreDataShop.AllEquipComplect[121].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_skull":
                            CoreDataShop.AllEquipComplect[124].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_biker":
                            CoreDataShop.AllEquipComplect[123].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_robot":
                            CoreDataShop.AllEquipComplect[122].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_helmet_horned":
                            CoreDataShop.AllEquipComplect[199].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_torso_hitech":
                            CoreDataShop.AllEquipComplect[163].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_torso_astronaut":
                            CoreDataShop.AllEquipComplect[164].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_torso_cosmonaut":
                            CoreDataShop.AllEquipComplect[165].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_legs_hitech":
                            CoreDataShop.AllEquipComplect[160].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_legs_astronaut":
                            CoreDataShop.AllEquipComplect[162].Price = Convert.ToInt32(paramPair.Value);
                            break;
                        case "cloth_price_legs_cosmonaut":
                            CoreDataShop.AllEquipComplect[161].Price = Convert.ToInt32(paramPair.Value);
                            break;

                        case "dc_maxlives":
                        {
                            // Sets the maximum attempts on the moon mode's Data object.
                            CoreData.GameModes.Moon.Data.MaxAttempts = Convert.ToInt32(paramPair.Value);
                        }
                            break;


                        case "dc_rewards":

                        {
                            // The value has the form "d<day>=<coins>" separated by ';', parsed in
                            // setConfigForDailyChallange.
                            setConfigForDailyChallange(paramPair.Value);
                        }
                            break;

                        case "dc_life_spawntime_seconds":
                            // Respawn time in seconds, parsed as a double and narrowed to float.
                            TimerPresets.Life_spawntime = (float)Convert.ToDouble(paramPair.Value);
                            break;
                        
                    }
                }
                catch (Exception ex)
                {
                    // The log line carries both key and value, so a bad entry can be found in the
                    // incoming parameters.
                    Debug.LogError("RC CoreDataLoader: problem of parsing param key: (" + paramPair.Key + ") value: (" + paramPair.Value + "); " + ex.Message);
                }
            }
            Debug.Log("loadFuseParam complete.");

            // The whole incoming dictionary, unknown keys included, is saved, so a later
            // LoadFuseParamFromPrefs replays the same parameters.
            CoreDataSaver.SaveFuseParam(gameParam);
        }

        /// <summary>
        /// Parses daily challenge rewards such as "d1=50;d2=75". Every 'd' is stripped from the
        /// left side, giving day 1 → 50 coins and day 2 → 75. Each entry has its own try, so a
        /// malformed one, including the empty piece a trailing ';' leaves, is logged and the rest
        /// still apply.
        /// </summary>
        private static void setConfigForDailyChallange(string configStr)
        {
            var rewards = configStr.Split(';');
            foreach (var reward in rewards)
            {
                try
                {
                    var pair = reward.Split('=');
                    int day = Convert.ToInt32(pair[0].Replace("d", String.Empty));
                    int coins = Convert.ToInt32(pair[1]);
                    // The parsed day number is used directly as the Rewards index.
                    CoreData.GameModes.Moon.ChallengeData.Rewards[day] = coins;
                }
                catch (Exception ex)
                {
                    Debug.LogError("RC CoreDataLoader: Problem of parsing daily " + reward + " " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Parses level settings like "price=500;gravity=3.7;pos=2" into the level's LevelProp,
        /// adding a LevelsConfig entry the first time a well-formed pair is seen. Names without a
        /// case are ignored. A parse failure throws to LoadFuseParam's catch, and pairs handled
        /// before it stay applied.
        /// </summary>
        private static void setConfigForLevel(int levelID, string configString)
        {
            string[] configStrings = configString.Split(';');
            foreach (string str in configStrings)
            {
                string[] subStr = str.Split('=');
                // Pieces without exactly one '=' are skipped, including empty pieces and ones like
                // "a=b=c".
                if (subStr.Length != 2)
                {
                    continue;
                }

                if (!CoreDataShop.LevelsConfig.ContainsKey((Level.Level.LevelName) levelID))
                {
                    CoreDataShop.LevelsConfig.Add((Level.Level.LevelName) levelID, new LevelProp());
                }

                LevelProp levelProp = CoreDataShop.LevelsConfig[(Level.Level.LevelName) levelID];
                switch (subStr[0])
                {
                    case "price":
                        levelProp.Cost = Convert.ToInt32(subStr[1]);
                        break;

                    case "gravity":
                        levelProp.GravityForce = TextFormatter.ConvertStringToFloat(subStr[1]);
                        break;

                    case "pos":
                        levelProp.LevelPositionInMenu = Convert.ToInt32(subStr[1]);
                        break;
                }

                // Writing the value back keeps the change even if LevelProp is a value type, where
                // the local would be a copy.
                CoreDataShop.LevelsConfig[(Level.Level.LevelName) levelID] = levelProp;
            }
        }

        /// <summary>
        /// Parses a price list for one part type. "x2;0;100;200" gives multiplier 2 and prices
        /// [0,100,200]; "0;150;300" gives multiplier 1 and all three prices. Any non-number throws
        /// to LoadFuseParam's catch.
        /// </summary>
        private static void setPartPrices(CoreDataShop.PartType partType, string pricesString)
        {
            string[] pricesArray = pricesString.Split(';');
            int numberFactor = 1;
            List<int> prices = new List<int>();

            // The multiplier token is detected by an 'x' anywhere in it, but Substring(1) always
            // drops just the first character before the rest is parsed.
            if (pricesArray[0].Contains("x"))
            {
                string multiplierString = pricesArray[0].Substring(1, pricesArray[0].Length - 1);
                numberFactor = Convert.ToInt32(multiplierString);
                for (int i = 1; i < pricesArray.Length; i++)
                {
                    prices.Add(Convert.ToInt32(pricesArray[i]));
                }
            }
            else
            {
                foreach (string priceString in pricesArray)
                {
                    prices.Add(Convert.ToInt32(priceString));
                }
            }

            if (!CoreDataShop.AllParts.ContainsKey(partType))
            {
                Debug.Log("CoreDataLoader: part of type " + partType + " NOT contains in CoreDataShop.allPartsInfo.");
                // A part type not in the asset catalogue gets a new coin-priced PartData built
                // from this list and multiplier.
                CoreDataShop.AllParts.Add(partType, new PartData(partType, prices, numberFactor, CurrencyType.COINS));
            }
            else
            {
                Debug.Log("CoreDataLoader: part of type " + partType + " contains in CoreDataShop.allPartsInfo.");
                CoreDataShop.AllParts[partType].UpgradePriceCoeff = numberFactor;
                CoreDataShop.AllParts[partType].Prices = prices;

                // _prices refers to the same list just assigned to Prices, so sorting it also
                // leaves the stored Prices in ascending order.
                var _prices = prices;
                _prices.Sort();
                // Takes the smallest positive price, such as 100 from [0,100,200]. First throws
                // when no price is above zero, and LoadFuseParam logs that after the multiplier
                // and Prices were already set.
                CoreDataShop.AllParts[partType].FirstNotNullPrice = _prices.First(price => price > 0);
            }
        }

        /// <summary>
        /// Parses "100;200;400" into the upgrade price table; the entry count, 3 here, becomes
        /// GamePartData.MaxLvlUpdate. A bad entry throws before either field changes.
        /// </summary>
        private static void setUpgradePrices(string pricesString)
        {
            string[] pricesArray = pricesString.Split(';');
            List<int> prices = new List<int>();
            foreach (string priceString in pricesArray)
            {
                prices.Add(Convert.ToInt32(priceString));
            }

            GamePartData.MaxLvlUpdate = prices.Count;

            CoreDataShop.UpgradePrices = prices;
        }

        
        /// <summary>
        /// Newer configs are flagged by "torralioParam", but they read the same key and value
        /// arrays as the older format. Each value is a serialized dictionary. A key without a
        /// matching value is skipped instead of throwing.
        /// </summary>
        public static void LoadParamFromPrefs()
        {
            // The "torralioParam" flag is checked first; the LoadFuseParamFromPrefs path runs only
            // when it is absent.
            Debug.Log("LoadParamFromPrefs");
            if (PlayerPrefs.HasKey("torralioParam"))
            {
                string[] torralioParamKeys = PlayerPrefsX.GetStringArray("fuseParamKey");
                string[] torralioParamValues = PlayerPrefsX.GetStringArray("fuseParamValue");
                List<ConfigParametr> _configParametrs = new List<ConfigParametr>();
                for (int i = 0; i < torralioParamKeys.Length; i++)
                {
                    // With 3 keys and 2 values, only the first two pairs are built.
                    if (torralioParamValues.Length > i)
                    {
                        _configParametrs.Add(new ConfigParametr(torralioParamKeys[i],
                            ConfigParser.StringToDictionary(torralioParamValues[i])));
                    }
                }

                CoreDataConfigManager.LoadConfigParam(_configParametrs, true);
            }
            else
            {
                Debug.Log("loadFuseParamFrom Prefs");
                LoadFuseParamFromPrefs();
            }

            // Set even when neither flag key exists, so LoadAllData stops retrying within this
            // session.
            paramFromPrefsLoaded = true;
        }

        /// <summary>
        /// Marks loaders as not yet run so the next LoadAllData reads PlayerPrefs again. Data
        /// already in memory is not cleared, so loaders that add only absent keys, such as levels
        /// and part counts, keep earlier entries. tournamentLoaded and BuildNumberWasLoaded stay
        /// set.
        /// </summary>
        public static void ClearAllLoadedPointer()
        {
            paramFromPrefsLoaded = false;
            levelsLoad = false;
            coinsLoaded = false;

            partsLoaded = false;
            loadSoundEffectStateLoaded = false;
            loadSoundMusicStateLoaded = false;
            loadEveryplayRecordingStateLoaded = false;
            equipmentLoaded = false;

            countOfRaceLoaded = false;
            seqLocationFinishLoaded = false;
            seqiAPLoaded = false;
            seqBuyLocationLoaded = false;

            constructionZoneLoaded = false;
            moonMissionLoaded = false;

            completedEventsLoaded = false;
            gameStopwatchLoaded = false;

            constructedRoverHashesLoaded = false;
            videoAdInfoLoaded = false;
        }

        /// <summary>
        /// Fills the catalogues in a fixed order, then notifies subscribers, then raises
        /// AllAssetWasLoaded. Parameter handlers that address equipment and parts by ID rely on
        /// these tables.
        /// </summary>
        public static void LoadContentFromAsset()
        {
            loadEquipmentAsset();
            loadPartsAsset();
            loadTrophyTaskAsset();
            loadTrophyPackAsset();

            AllAssetWasLoadedAction();
            AllAssetWasLoaded = true;
        }

        /// <summary>
        /// Only objects whose runtime type is exactly EquipmentData are kept; other types,
        /// subclasses included, are logged and skipped.
        /// </summary>
        private static void loadEquipmentAsset()
        {
            UnityEngine.Object[] equipmentAssets = Resources.LoadAll("DataStorage/Equipment");
            // Both tables are cleared only when at least one asset was found, so an empty folder
            // leaves their previous contents.
            if (equipmentAssets.Length > 0)
            {
                CoreDataShop.AllEquipComplect.Clear();
                CoreDataShop.AllEquipComplectCategory.Clear();

                foreach (UnityEngine.Object obj in equipmentAssets)
                {
                    if (obj.GetType() != typeof (EquipmentData))
                    {
                        Debug.LogWarning("Problem of loading and converting: " + obj.name);
                        continue;
                    }
                    EquipmentData equipmentData = (EquipmentData) obj;

                    // On a duplicate ID, the first asset loaded wins, which keeps both tables
                    // keyed by the same IDs.
                    if (!CoreDataShop.AllEquipComplect.ContainsKey(equipmentData.ID) &&
                        !CoreDataShop.AllEquipComplectCategory.ContainsKey(equipmentData.ID))
                    {
                        CoreDataShop.AllEquipComplect.Add(equipmentData.ID, equipmentData);
                        CoreDataShop.AllEquipComplectCategory.Add(equipmentData.ID, equipmentData.PackType);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds CoreDataShop.AllParts from the parts folder, keeping the first asset of each
        /// PartType. GamePartData.AllParts is not cleared, and the Contains checks keep repeated
        /// calls from duplicating its category entries.
        /// </summary>
        private static void loadPartsAsset()
        {
            UnityEngine.Object[] rcPartsAssets = Resources.LoadAll("DataStorage/Parts");
            if (rcPartsAssets.Length > 0)
            {
                CoreDataShop.AllParts.Clear();
                foreach (UnityEngine.Object obj in rcPartsAssets)
                {
                    if (obj.GetType() != typeof (PartData))
                    {
                        Debug.LogWarning("Problem of loading and converting: " + obj.name);
                        continue;
                    }

                    PartData partData = (PartData) obj;
                    if (!CoreDataShop.AllParts.ContainsKey(partData.PartType))
                    {
                        CoreDataShop.AllParts.Add(partData.PartType, partData);
                        // The parts shop lists its cards from GamePartData.AllParts, by category.
                        if (!GamePartData.AllParts.ContainsKey(partData.Category)) GamePartData.AllParts.Add(partData.Category, new List<CoreDataShop.PartType>());
                        if (!GamePartData.AllParts[partData.Category].Contains(partData.PartType)) GamePartData.AllParts[partData.Category].Add(partData.PartType);
                    }
                }
            }
        }



        /// <summary>
        /// Trophy tasks are prefabs. Non-GameObject assets are logged, a GameObject without a
        /// BaseTrophyTask component is skipped silently, and the first task per ID wins.
        /// </summary>
        private static void loadTrophyTaskAsset()
               {
                   UnityEngine.Object[] RCTrophyTaskAsset = Resources.LoadAll("DataStorage/Trophy/Task");
                   if (RCTrophyTaskAsset.Length > 0)
                   {
                       CoreDataShop.AllTrophyTask.Clear();
                       foreach (UnityEngine.Object obj in RCTrophyTaskAsset)
                       {
                           if (obj.GetType() != typeof (GameObject))
                           {
                               Debug.LogWarning("Problem of loading and converting: " + obj.name);
                               continue;
                           }

                           BaseTrophyTask taskData = ((GameObject) obj).GetComponent<BaseTrophyTask>();
                           if (taskData == null)
                           {
                               continue;
                           }
                           if (!CoreDataShop.AllTrophyTask.ContainsKey(taskData.ID))
                           {
                               CoreDataShop.AllTrophyTask.Add(taskData.ID, taskData);
                           }
                       }
                   }
               }

               /// <summary>
               /// Loads trophy packs keyed by ID, with the same exact-type check and first-wins
               /// rule as the other catalogue loaders.
               /// </summary>
               private static void loadTrophyPackAsset()
               {
                   UnityEngine.Object[] RCTrophyPackAsset = Resources.LoadAll("DataStorage/Trophy/Pack");
                   if (RCTrophyPackAsset.Length > 0)
                   {
                       CoreDataShop.AllTrophies.Clear();
                       foreach (UnityEngine.Object obj in RCTrophyPackAsset)
                       {
                           if (obj.GetType() != typeof (TrophyData))
                           {
                               Debug.LogWarning("Problem of loading and converting: " + obj.name);
                               continue;
                           }

                           TrophyData packData = (TrophyData) obj;
                           if (!CoreDataShop.AllTrophies.ContainsKey(packData.ID))
                           {
                               CoreDataShop.AllTrophies.Add(packData.ID, packData);
                           }
                       }
                   }
               }

        // MAIN LOADING
        public static void LoadAllData()
        {

            // An absent version key reads as an empty string, which the switch below groups with
            // "1.1" to "1.3".
            string curGameVersion = PlayerPrefs.GetString("GVer", string.Empty);
            // Any stored version other than "1.22" resets only the in-memory race counter; the
            // countOfRacing key in prefs is not touched here.
            if ("1.22" != curGameVersion)
            {
                CoreData.MainData.CountOfRacing = 0;
            }

            switch (curGameVersion)
            {
                case "":
                case "1.1":
                case "1.2":
                case "1.3":
                    // When one of these versions is stored and the player has raced, both splash
                    // tutorials are marked as seen. An install that has never raced gets nothing
                    // set.
                    if (PlayerPrefs.GetInt("totalCountOfRace") > 0)
                    {
                        PlayerPrefs.SetInt("splashTutorial_1", 1);
                        PlayerPrefs.SetInt("splashTutorial_2", 1);
                    }
                    break;
            }

            DateTime installTime = CoreData.InstallData;
            Debug.Log("CoreDataLoader.LoadAllData install time:" + installTime);

            // Storing "1.22" here means the version checks above act on the first LoadAllData
            // after each version change.
            PlayerPrefs.SetString("GVer", "1.22");

            // Parameters load before levels and parts because setPartPrices and setUpgradePrices
            // can add part types and resize the upgrade table that loadUserParts reads.
            if (!paramFromPrefsLoaded)
            {
                LoadParamFromPrefs();
            }

            if (!BuildNumberWasLoaded)
            {
                LoadBuildNumber();
            }

            if (!levelsLoad)
            {
                loadAllLevels();
            }
            if (!coinsLoaded)
            {
                loadCoins();
            }
            if (!partsLoaded)
            {
                loadUserParts();
            }
            if (!loadSoundEffectStateLoaded)
            {
                LoadSoundEffectState();
            }
            if (!loadSoundMusicStateLoaded)
            {
                LoadSoundMusicState();
            }
            if (!loadEveryplayRecordingStateLoaded)
            {
                LoadEveryplayRecordingState();
            }
            if (!equipmentLoaded)
            {
                LoadEquipment();
            }
            if (!countOfRaceLoaded)
            {
                loadCountOfRaceAndStarter();
            }
            if (!seqLocationFinishLoaded)
            {
                LoadSeqLocationFinish();
            }
            if (!seqiAPLoaded)
            {
                LoadSeqiAp();
            }
            if (!seqBuyLocationLoaded)
            {
                LoadSeqBuyLocation();
            }
            if (!constructionZoneLoaded)
            {
                LoadConstructionZone();
            }
            if (!moonMissionLoaded)
            {
                loadMoonMission();
            }
            if (!tournamentLoaded)
            {
                loadTournament();
            }

            if (!completedEventsLoaded)
            {
                loadCompletedEvents();
            }

            if (!gameStopwatchLoaded)
            {
                loadGameStopwatch();
            }

            if (!constructedRoverHashesLoaded)
            {
                loadConstructedRoverHashes();
            }

            if (!videoAdInfoLoaded)
            {
                loadVideoAdInfo();
            }
            // Runs on every call, without a flag, after parts and equipment are in place.
            updateStarterPacks();
        }

        /// <summary>
        /// Total play time is reset to zero first, so a missing or unparsable "GameStopwatch" value
        /// leaves zero rather than an earlier time.
        /// </summary>
        private static void loadGameStopwatch()
        {
            CoreData.MainData.TotalGameTime = new TimeSpan();

            if (PlayerPrefs.HasKey("GameStopwatch"))
            {
                string totalGameTime = PlayerPrefs.GetString("GameStopwatch");
                TimeSpan _totalGameTime;

                if (TimeSpan.TryParse(totalGameTime, out _totalGameTime))
                {
                    CoreData.MainData.TotalGameTime = _totalGameTime;
                }
                else
                {
                    Debug.LogError(string.Format("RC CoreDataLoader: problem of parsing key: ({0})", "GameStopwatch"));
                }
            }

            gameStopwatchLoaded = true;
        }

        /// <summary>
        /// Copies race and launch counters from PlayerPrefs, each defaulting to 0. FirstLaunchDate
        /// keeps its current value when the key is absent or does not parse as a date.
        /// </summary>
        private static void loadCountOfRaceAndStarter()
        {
            CoreData.MainData.CountOfRacing = PlayerPrefs.GetInt("countOfRacing", 0);
            CoreData.MainData.CountOfClosingRateMeSplash = PlayerPrefs.GetInt("countOfClosingRateMeSplash", 0);
            CoreData.MainData.TotalRaceCount = PlayerPrefs.GetInt("totalCountOfRace", 0);
            CoreData.MainData.CountOfStartingGame = PlayerPrefs.GetInt("countOfStartingGame", 0);
            countOfRaceLoaded = true;

            DateTime firstLaunchDate;
            if (PlayerPrefs.HasKey("FirstLaunchDate") && DateTime.TryParse(PlayerPrefs.GetString("FirstLaunchDate"), out firstLaunchDate))
            {
                CoreData.MainData.FirstLaunchDate = firstLaunchDate;
            }
        }

        public static void LoadSeqLocationFinish()
        {
            CoreData.MainData.SeqLocationFinish = PlayerPrefs.GetInt("seqLocationFinish", 0);
            seqLocationFinishLoaded = true;
        }

        /// <summary>
        /// Both counters default to 0 when never saved.
        /// </summary>
        public static void LoadSeqiAp()
        {
            CoreData.MainData.SeqiAP = PlayerPrefs.GetInt("SeqiAP", 0);
            CoreData.MainData.MoneyiAP = PlayerPrefs.GetInt("MoneyiAP", 0);
            seqiAPLoaded = true;
        }

        public static void LoadSeqBuyLocation()
        {
            CoreData.MainData.SeqBuyLocation = PlayerPrefs.GetInt("SeqBuyLocation", 0);
            seqBuyLocationLoaded = true;
        }

        /// <summary>
        /// levelsLoad is set even without saved levels, so a new player's prefs are not checked
        /// again on later LoadAllData calls.
        /// </summary>
        private static void loadAllLevels()
        {
            if (PlayerPrefs.HasKey("AllLevels"))
            {
                loadAllLevelsFromPrefs();
            }
            levelsLoad = true;
        }

        /// <summary>
        /// Rebuilds CoreData.AllLevel from saved level records. The ID list and each record are
        /// checked with CoreDataProtection, and a rejected one is deleted and treated as empty. One
        /// try wraps the whole loop, so an exception stops at that level and keeps the levels
        /// already added.
        /// </summary>
        private static void loadAllLevelsFromPrefs()
        {
            try
            {
                int[] allIdPlayedLevels = PlayerPrefsX.GetIntArray("AllLevels");

                // The check covers only the number of IDs, as text: five IDs are checked against
                // "5".
                if (!CoreDataProtection.CheckData("AllLevels", allIdPlayedLevels.Length.ToString()))
                {
                    allIdPlayedLevels = new int[0];
                    PlayerPrefs.DeleteKey("AllLevels");
                }

                foreach (int lvlID in allIdPlayedLevels)
                {
                    string[] lvlData = PlayerPrefsX.GetStringArray("Level_" + lvlID);

                    // Records of eight or more entries are checked against entries 0, 1, 2, 4 and
                    // 7 joined together; shorter records skip the check.
                    if (lvlData.Length > 7 && !CoreDataProtection.CheckData("Level_" + lvlID,
                        lvlData[0].ToString()
                        + lvlData[1].ToString()
                        + lvlData[2].ToString()
                        + lvlData[4].ToString()
                        + lvlData[7].ToString()))
                    {
                        lvlData = new string[0];
                        PlayerPrefs.DeleteKey("Level_" + lvlID);
                    }

                    int valueID = 0;
                    LevelData levelDataFormString = new LevelData(0, false);

                    // Record time points are parsed apart from the record, each string as a
                    // double; one that fails to parse throws and ends the loop.
                    if (PlayerPrefs.HasKey("RecordTimePoints_" + lvlID))
                    {
                        string[] timePoint = PlayerPrefsX.GetStringArray("RecordTimePoints_" + lvlID);
                        foreach (string el in timePoint)
                        {
                            levelDataFormString.RecordTimePoint.Add(Convert.ToDouble(el));
                        }
                    }

                    foreach (string data in lvlData)
                    {
                        string[] valueInfo = data.Split('=');
                        // An entry without '=' is positional, and its meaning comes from valueID,
                        // its index in the record.
                        // ["3","120.5","14.2","2","True","800","5","False"] yields LevelId 3,
                        // mileage 120.5, flight time 14.2, user level 2, purchased, max length
                        // 800, 5 tries and not complete.
                        if (valueInfo.Length > 0 && valueInfo.Length < 2)
                        {
                            switch (valueID)
                            {
                                case 0:
                                    levelDataFormString.LevelId = Convert.ToInt32(valueInfo[0]);
                                    break;

                                case 1:
                                    levelDataFormString.RecordMileage = TextFormatter.ConvertStringToFloat(valueInfo[0]);
                                    break;

                                case 2:
                                    levelDataFormString.RecordFlightTime = TextFormatter.ConvertStringToFloat(valueInfo[0]);
                                    break;

                                case 3:
                                    levelDataFormString.UserLevel = Convert.ToInt32(valueInfo[0]);
                                    break;

                                case 4:
                                    levelDataFormString.Purchased = Convert.ToBoolean(valueInfo[0]);
                                    break;

                                case 5:
                                    levelDataFormString.MaxLenght = TextFormatter.ConvertStringToFloat(valueInfo[0]);
                                    break;

                                case 6:
                                    levelDataFormString.CountOfTry = Convert.ToInt32(valueInfo[0]);
                                    break;

                                case 7:
                                    levelDataFormString.WasComplete = Convert.ToBoolean(valueInfo[0]);
                                    break;
                            }
                        }
                        else
                        {
                            // Entries with '=' are "type=value", where type is the integer value
                            // of LevelData.DataType; types without a case are ignored.
                            LevelData.DataType dataType = (LevelData.DataType) Convert.ToInt32(valueInfo[0]);
                            switch (dataType)
                            {
                                case LevelData.DataType.LevelId:
                                    levelDataFormString.LevelId = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.RecordMileage:
                                    levelDataFormString.RecordMileage = TextFormatter.ConvertStringToFloat(valueInfo[1]);
                                    break;

                                case LevelData.DataType.RecordFlightTime:
                                    levelDataFormString.RecordFlightTime = TextFormatter.ConvertStringToFloat(valueInfo[1]);
                                    break;

                                case LevelData.DataType.UserLevel:
                                    levelDataFormString.UserLevel = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.Purchased:
                                    levelDataFormString.Purchased = Convert.ToBoolean(valueInfo[1]);
                                    break;

                                case LevelData.DataType.MaxLenght:
                                    levelDataFormString.MaxLenght = TextFormatter.ConvertStringToFloat(valueInfo[1]);
                                    break;

                                case LevelData.DataType.CountOfTry:
                                    levelDataFormString.CountOfTry = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.WasComplete:
                                    levelDataFormString.WasComplete = Convert.ToBoolean(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalRaceStarts:
                                    levelDataFormString.TotalRaceStarts = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalDeathsByGazoline:
                                    levelDataFormString.TotalDeathsByGazoline = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalDeathsByPilotDown:
                                    levelDataFormString.TotalDeathsByPilotDown = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalPartsWereBrake:
                                    levelDataFormString.TotalPartsWereBrake = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalFinishLevelCount:
                                    levelDataFormString.TotalFinishLevelCount = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalCoinsCollected:
                                    levelDataFormString.TotalCoinsCollected = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalJerrycansCollected:
                                    levelDataFormString.TotalJerrycansCollected = Convert.ToInt32(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalFlyTime:
                                    // These two use Convert.ToSingle instead of TextFormatter, so
                                    // they follow the current culture's number format.
                                    levelDataFormString.TotalFlyTime = Convert.ToSingle(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalDistanceTravelled:
                                    levelDataFormString.TotalDistanceTravelled = Convert.ToSingle(valueInfo[1]);
                                    break;

                                case LevelData.DataType.TotalDeliveredSkullFrame:
                                    levelDataFormString.TotalDeliveredSkullFrame = Convert.ToInt32(valueInfo[1]);
                                    break;
                            }
                        }

                        // valueID counts every entry, keyed ones too, so a positional value is
                        // read by its place in the whole record.
                        valueID++;
                    }

                    // The first record for a LevelId wins. A record emptied by the check above
                    // still adds the default object built for it, under the LevelId its
                    // constructor set.
                    if (!CoreData.AllLevel.ContainsKey(levelDataFormString.LevelId))
                    {
                        CoreData.AllLevel.Add(levelDataFormString.LevelId, levelDataFormString);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Adds a level's configuration from LevelInfo only when LevelsConfig has no entry for it,
        /// so entries already set from parameters stay untouched; gravity starts at 0.
        /// </summary>
        public static void AddLevelConfig(LevelInfo lvlInfo)
        {
            if (!CoreDataShop.LevelsConfig.ContainsKey(lvlInfo.LevelName))
            {
                LevelProp lvlProp = new LevelProp();
                lvlProp.Name = lvlInfo.LevelName;
                lvlProp.Cost = lvlInfo.Cost;
                lvlProp.GravityForce = 0.0f;
                lvlProp.LevelPositionInMenu = lvlInfo.LevelPositionInMenu;
                CoreDataShop.LevelsConfig.Add(lvlInfo.LevelName, lvlProp);
            }
        }

        /// <summary>
        /// Moves a coin balance found under the "Coins" key into CurrencyManager, then deletes the
        /// key so the move happens only once. coinsLoaded is set even when nothing was found or an
        /// error was logged.
        /// </summary>
        private static void loadCoins()
        {
            try
            {
                if (PlayerPrefs.HasKey("Coins"))
                {
                    int coinCount = PlayerPrefs.GetInt("Coins", coinsStartingBalance);
                    CurrencyManager.SetMoney(coinCount, CurrencyType.COINS);
                    PlayerPrefs.DeleteKey("Coins");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            coinsLoaded = true;
        }

        /// <summary>
        /// Loads owned counts and upgrade levels for every type in CoreDataShop.AllParts, grants
        /// the default parts, then notifies GamePartData.
        /// </summary>
        private static void loadUserParts()
        {
            // An upgrade limit not set from parameters falls back to the size of the upgrade price
            // table.
            if (GamePartData.MaxLvlUpdate == 0)
            {
                GamePartData.MaxLvlUpdate = CoreDataShop.UpgradePrices.Count;
            }

            // Iterating a copy of the keys lets AllParts change during the loop without breaking
            // the enumeration.
            List<CoreDataShop.PartType> partTypeKeys = new List<CoreDataShop.PartType>(CoreDataShop.AllParts.Keys);
            foreach (CoreDataShop.PartType partType in partTypeKeys)
            {
                // PART
                try
                {
                    // Counts already in UserParts, for instance after ClearAllLoadedPointer, are
                    // kept rather than read again.
                    if (!GamePartData.UserParts.ContainsKey(partType))
                    {
                        string key = "Part_" + (int) partType;
                        int value = PlayerPrefs.GetInt(key, 0);

                        if (!CoreDataProtection.CheckData(key, value.ToString()))
                        {
                            value = 0;
                            PlayerPrefs.DeleteKey(key);
                        }

                        GamePartData.UserParts.Add(partType, value);

                        // A part counts as new until its viewed flag is stored as nonzero.
                        value = PlayerPrefs.GetInt("IsPartViewed_" + (int) partType, 0);
                        GamePartData.NewParts.Add(partType, value == 0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RC: Error loading of " + partType + " part. Error: " + ex.Message);
                }


                // UPGRADE
                try
                {
                    // Unlike counts, upgrade levels are read and overwritten on every pass, then
                    // saved back through SaveProperty. Each part's two try blocks fail
                    // independently of each other.
                    string key = "PropPart_" + (int) partType;
                    int value = PlayerPrefs.GetInt(key, 0);

                    if (!CoreDataProtection.CheckData(key, value.ToString()))
                    {
                        value = 0;
                        PlayerPrefs.DeleteKey(key);
                    }

                    if (GamePartData.PartsLevels.ContainsKey(partType))
                    {
                        GamePartData.PartsLevels[partType] = value;
                    }
                    else
                    {
                        GamePartData.PartsLevels.Add(partType, value);
                    }


                    CoreDataSaver.SaveProperty(partType);
                }
                catch (Exception ex)
                {
                    Debug.LogError("RC: Error loading of " + partType + " upgrade. Error: " + ex.Message);
                }
            }

            // DEFAULT (NOT DEL)
            LoadDefaultParts();

            partsLoaded = true;

            // GamePartData is notified only after the default parts have been granted.
            GamePartData.UserPartsWasLoaded();
        }

        /// <summary>
        /// Grants one base box, one base battery and two base wheels for each of those types the
        /// player owns none of.
        /// </summary>
        public static void LoadDefaultParts()
        {
            addPart(CoreDataShop.PartType.box_base, 1);
            addPart(CoreDataShop.PartType.battery_base, 1);
            addPart(CoreDataShop.PartType.wheel_base, 2);
        }

        /// <summary>
        /// Adds count parts only when the type is absent or at zero: for wheel_base, a player with
        /// one wheel gets none, and a player with zero gets two.
        /// </summary>
        private static void addPart(CoreDataShop.PartType partType, int count)
        {
            if (!GamePartData.UserParts.ContainsKey(partType) || GamePartData.UserParts[partType] == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    GamePartData.AddNewPart(partType);
                }
            }
        }

        /// <summary>
        /// A missing key means sound effects are on; a stored int turns them on when nonzero.
        /// </summary>
        public static void LoadSoundEffectState()
        {
            try
            {
                CoreDataOptions.soundEffectActive = PlayerPrefs.HasKey("SoundEffect")
                    ? Convert.ToBoolean(PlayerPrefs.GetInt("SoundEffect"))
                    : true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            loadSoundEffectStateLoaded = true;
        }

        /// <summary>
        /// Same rule as sound effects: on when unset, otherwise on for a nonzero stored int.
        /// </summary>
        public static void LoadSoundMusicState()
        {
            try
            {
                CoreDataOptions.soundMusicActive = PlayerPrefs.HasKey("SoundMusic")
                    ? Convert.ToBoolean(PlayerPrefs.GetInt("SoundMusic"))
                    : true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            loadSoundMusicStateLoaded = true;
        }

        /// <summary>
        /// Uses the stored recording choice, or EveryplayDeviceActivity when none was saved.
        /// Recording is then forced off when EveryplayDeviceSupported is false, whatever was
        /// stored.
        /// </summary>
        public static void LoadEveryplayRecordingState()
        {
            try
            {
                if (PlayerPrefs.HasKey("EveryplayRecording"))
                {
                    CoreDataOptions.EveryplayEnable =
                        Convert.ToBoolean(PlayerPrefs.GetInt("EveryplayRecording"));
                }
                else
                    CoreDataOptions.EveryplayEnable = CoreDataOptions.EveryplayDeviceActivity;

                if (CoreDataOptions.EveryplayEnable && !CoreDataOptions.EveryplayDeviceSupported)
                    CoreDataOptions.EveryplayEnable = false;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            loadEveryplayRecordingStateLoaded = true;
        }

        /// <summary>
        /// Loads purchased and active equipment, fills any gaps with defaults, then marks equipment
        /// as loaded.
        /// </summary>
        public static void LoadEquipment()
        {
            loadEquipFromPrefs();

            equipmentLoaded = true;
        }

        /// <summary>
        /// Reads the owned equipment IDs and the active item per slot, each part in its own try,
        /// then applies defaults.
        /// </summary>
        private static void loadEquipFromPrefs()
        {
            if (PlayerPrefs.HasKey("PurchasedEquipment"))
            {
                try
                {
                    CoreDataShop.ListPurchasedEquipmentId =
                        PlayerPrefsX.GetIntArray("PurchasedEquipment").ToList();

                    // The check string is the IDs joined without separators: [49, 120] gives
                    // "49120".
                    string data = string.Empty;
                    foreach (var id in CoreDataShop.ListPurchasedEquipmentId)
                    {
                        data += id.ToString();
                    }

                    if (!CoreDataProtection.CheckData("PurchasedEquipment", data))
                    {
                        CoreDataShop.ListPurchasedEquipmentId = new List<int>();
                        PlayerPrefs.DeleteKey("PurchasedEquipment");
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }

            if (PlayerPrefs.HasKey("UseEquipment"))
            {
                try
                {
                    List<string> usedSlots =
                        PlayerPrefsX.GetStringArray("UseEquipment").ToList();

                    foreach (string str in usedSlots)
                    {
                        // Each slot entry is "packType:equipmentId", with the pack type stored as
                        // its integer; a later entry for the same slot overwrites an earlier one.
                        string[] keyValue = str.Split(':');
                        if (keyValue.Length == 2)
                        {
                            CoreDataShop.EquipmentPackType packType =
                                (CoreDataShop.EquipmentPackType)Convert.ToInt32(keyValue[0]);

                            if (CoreDataShop.ActiveEquipmentPack.ContainsKey(packType))
                            {
                                CoreDataShop.ActiveEquipmentPack[packType] = Convert.ToInt32(keyValue[1]);
                            }
                            else
                            {
                                CoreDataShop.ActiveEquipmentPack.Add(packType, Convert.ToInt32(keyValue[1]));
                            }
                        }
                        else
                        {
                            // A malformed entry is logged and skipped, while a non-number throws
                            // and abandons the remaining entries.
                            Debug.LogError("Method <loadEquipFromPrefs> parsing error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RC CoredataLoader: " + ex.Message);
                }
            }

            // Defaults run even when nothing was stored, which is how a new player gets an item in
            // every slot.
            LoadDefaultEquipment();
        }

        /// <summary>
        /// For each of the four slots, sets the fixed default item if the slot is empty and adds
        /// that item to the owned list if absent. A slot the player already filled keeps its item,
        /// but the default ID is still added to owned equipment.
        /// </summary>
        public static void LoadDefaultEquipment()
        {
            if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.helmet))
            {
                CoreDataShop.ActiveEquipmentPack.Add(CoreDataShop.EquipmentPackType.helmet, 120);
            }

            if (!CoreDataShop.ListPurchasedEquipmentId.Contains(120))
            {
                CoreDataShop.ListPurchasedEquipmentId.Add(120);
            }

            if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.bottom_part))
            {
                CoreDataShop.ActiveEquipmentPack.Add(CoreDataShop.EquipmentPackType.bottom_part, 162);
            }

            if (!CoreDataShop.ListPurchasedEquipmentId.Contains(162))
            {
                CoreDataShop.ListPurchasedEquipmentId.Add(162);
            }

            if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.top_part))
            {
                CoreDataShop.ActiveEquipmentPack.Add(CoreDataShop.EquipmentPackType.top_part, 164);
            }

            if (!CoreDataShop.ListPurchasedEquipmentId.Contains(164))
            {
                CoreDataShop.ListPurchasedEquipmentId.Add(164);
            }

            if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.cockpit))
            {
                CoreDataShop.ActiveEquipmentPack.Add(CoreDataShop.EquipmentPackType.cockpit, 49);
            }

            if (!CoreDataShop.ListPurchasedEquipmentId.Contains(49))
            {
                CoreDataShop.ListPurchasedEquipmentId.Add(49);
            }
        }

        /// <summary>
        /// When PlayerPrefs holds a key named by the starter pack's product ID, the pack's parts
        /// and equipment are passed to ProvidePartsPack on every LoadAllData.
        /// </summary>
        private static void updateStarterPacks()
        {
            // STARTER PACK
            var purchase = CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK] as InApplicationPurchaseInfo;
            string starterPackID = purchase != null ? purchase.ProductID : string.Empty;
            if (PlayerPrefs.HasKey(starterPackID))
            {
                GamePartData.ProvidePartsPack(CoreDataShop.PartsForStarterPack,
                    CoreDataShop.EquipmentsForStarterPack, false);
            }
        }

        /// <summary>
        /// Replaces the in-memory list of constructed rover hashes with the stored array.
        /// </summary>
        private static void loadConstructedRoverHashes()
        {
            CoreData.MainData.constructedRoverHashes = PlayerPrefsX.GetStringArray("ConstructedRovers").ToList();
            constructedRoverHashesLoaded = true;
        }

        /// <summary>
        /// Restores the constructor grid of 5 slots by 10 parts from the "ConstructionZone" array.
        /// Each slot string holds "type:scale" pairs joined by '|', such as "3:1|0:1|...". It
        /// returns before setting its flag when the key is absent, so LoadAllData checks again next
        /// call. Fewer than 5 slots or 10 pairs throws out of this method uncaught.
        /// </summary>
        public static void LoadConstructionZone()
        {
            if (!PlayerPrefs.HasKey("ConstructionZone")) return;
            List<string> slotsInfo = PlayerPrefsX.GetStringArray("ConstructionZone").ToList();
            for (var i = 0; i < 5; i++)
            {
                string[] partsInfo = slotsInfo[i].Split('|');
                for (var j = 0; j < 10; j++)
                {
                    CoreDataShop.PartType partType =
                        (CoreDataShop.PartType) Convert.ToInt32(partsInfo[j].Split(':')[0]);
                    float scale = (float) Convert.ToDouble(partsInfo[j].Split(':')[1]);
                    CoreData.CarConstructor.ConstructionZone[i, j] =
                        new CoreData.CarConstructor.PartShortInfo(partType, scale);
                }
            }

            CoreData.CarConstructor.PreloadedRoverZoneIsClear = false;
            constructionZoneLoaded = true;
        }

        /// <summary>
        /// Same parse as the overload without a key, reading the given slot key instead; it also
        /// sets constructionZoneLoaded, so a later LoadAllData skips the "ConstructionZone" key.
        /// </summary>
        public static void LoadConstructionZone(string slotKey)
        {
            if (!PlayerPrefs.HasKey(slotKey)) return;
            List<string> slotsInfo = PlayerPrefsX.GetStringArray(slotKey).ToList();
            for (var i = 0; i < 5; i++)
            {
                string[] partsInfo = slotsInfo[i].Split('|');
                for (var j = 0; j < 10; j++)
                {
                    CoreDataShop.PartType partType =
                        (CoreDataShop.PartType) Convert.ToInt32(partsInfo[j].Split(':')[0]);
                    float scale = (float) Convert.ToDouble(partsInfo[j].Split(':')[1]);
                    CoreData.CarConstructor.ConstructionZone[i, j] =
                        new CoreData.CarConstructor.PartShortInfo(partType, scale);
                }
            }

            CoreData.CarConstructor.PreloadedRoverZoneIsClear = false;
            constructionZoneLoaded = true;
        }

        /// <summary>
        /// Loads the moon challenge level states, checks them, normalises them through
        /// ApplyMoonLevels, then restores attempts, bought lives and per-level try counts.
        /// </summary>
        private static void loadMoonMission()
        {
            ChallengeData.ChallengeStatus[] challengeLevelsStatusArray = challengeLevelsStatusLoaded(
                "MoonChallengeLevelsStatus",
                GameModeDaily.CountOfLevels);

            // Each status's integer value is appended with no separator to form the check string.
            string data = string.Empty;
            foreach (var status in challengeLevelsStatusArray)
            {
                data += ((int)status).ToString();
            }
            // A rejected list becomes all LOCKED and the stored key is deleted.
            if (!CoreDataProtection.CheckData("MoonChallengeLevelsStatus", data))
            {
                challengeLevelsStatusArray = new ChallengeData.ChallengeStatus[GameModeDaily.CountOfLevels];
                for (int i = 0; i < GameModeDaily.CountOfLevels; i++)
                {
                    challengeLevelsStatusArray[i] = ChallengeData.ChallengeStatus.LOCKED;
                }
                PlayerPrefs.DeleteKey("MoonChallengeLevelsStatus");
            }


            ApplyMoonLevels(challengeLevelsStatusArray);

            // Attempts default to the challenge's MaxAttempts when nothing was saved.
            CoreData.GameModes.Moon.ChallengeData.Attempts = PlayerPrefs.GetInt("MoonAttempts",
                CoreData.GameModes.Moon.ChallengeData.MaxAttempts);
            ChallengeData.TodayLiveBoughtCount = PlayerPrefs.GetInt("TodayLiveBoughtCount");
            ChallengeData.TotalCountOfTry = PlayerPrefsX.GetIntArray("DailyTotalCountOfTry");
            // Resizing truncates a longer saved array or pads a shorter one with zeros, leaving
            // one count per level.
            Array.Resize(ref ChallengeData.TotalCountOfTry, GameModeDaily.CountOfLevels);
            moonMissionLoaded = true;
        }

        /// <summary>
        /// Builds a status array of exactly CountOfLevels. Positions beyond otherLevels stay
        /// LOCKED, extra input is dropped, and values other than COMPLETED or UNLOCKED become
        /// LOCKED.
        /// </summary>
        public static void ApplyMoonLevels(ChallengeData.ChallengeStatus[] otherLevels)
        {
            ChallengeData.ChallengeStatus[] levelsStatusArray = new ChallengeData.ChallengeStatus[GameModeDaily.CountOfLevels];
            for (int i = 0; i < GameModeDaily.CountOfLevels; i++)
            {
                levelsStatusArray[i] = ChallengeData.ChallengeStatus.LOCKED;
            }
            if (otherLevels != null)
            {
                int count = Mathf.Min(GameModeDaily.CountOfLevels, otherLevels.Length);
                for (var i = 0; i < count; i++)
                {
                    levelsStatusArray[i] = getValidValue(otherLevels[i]);
                }
            }

            // Converts the "DailyIndex" key into statuses: with index 3, levels 0 to 2 become
            // UNLOCKED unless already COMPLETED. The key is deleted, so this runs once.
            if (PlayerPrefs.HasKey("DailyIndex"))
            {
                int index = PlayerPrefs.GetInt("DailyIndex", 1);
                Debug.Log("DailyIndex :" + index);
                PlayerPrefs.DeleteKey("DailyIndex");

                int count = Mathf.Min(index, GameModeDaily.CountOfLevels);
                for (var i = 0; i < count; i++)
                {
                    if (levelsStatusArray[i] == ChallengeData.ChallengeStatus.LOCKED)
                    {
                        levelsStatusArray[i] = ChallengeData.ChallengeStatus.UNLOCKED;
                    }
                }
            }
            else
            {
                Debug.Log("DailyIndex not found.");
            }

            CoreData.GameModes.Moon.ChallengeData.LevelsStatus = levelsStatusArray;
        }

        /// <summary>
        /// Any status other than COMPLETED or UNLOCKED, including undefined values cast from saved
        /// ints, maps to LOCKED.
        /// </summary>
        private static ChallengeData.ChallengeStatus getValidValue(ChallengeData.ChallengeStatus value)
        {
            if (value == ChallengeData.ChallengeStatus.COMPLETED || value == ChallengeData.ChallengeStatus.UNLOCKED)
            {
                return value;
            }
            else
            {
                return ChallengeData.ChallengeStatus.LOCKED;
            }
        }

        /// <summary>
        /// Counts consecutive loadable scenes named prefix plus 1, 2, 3 and so on. If prefix1 and
        /// prefix2 load but prefix3 does not, the loop leaves i at 3 and returns 2; it returns 0
        /// when prefix1 cannot load.
        /// </summary>
        public static int CountOfChallengeLevels(string challengePrefix)
        {
            int i = 1;
            while (Application.CanStreamedLevelBeLoaded(challengePrefix + i))
            {
                i++;
            }
            i--;
            return i;
        }

        /// <summary>
        /// Returns countOfLevels statuses. Saved ints fill the front in order, the rest stay
        /// LOCKED, and extra saved values are ignored. Values are cast unchecked, and
        /// ApplyMoonLevels normalises them later.
        /// </summary>
        private static ChallengeData.ChallengeStatus[] challengeLevelsStatusLoaded(string key, int countOfLevels)
        {
            Debug.Log("Number of  levels is " + countOfLevels);
            var workArray = new ChallengeData.ChallengeStatus[countOfLevels];
            for (int i = 0; i < countOfLevels; i++)
            {
                workArray[i] = ChallengeData.ChallengeStatus.LOCKED;
            }

            var savedArray = PlayerPrefsX.GetIntArray(key);
            if (savedArray.Length > 0)
            {
                var number = Mathf.Min(workArray.Length, savedArray.Length);

                for (var i = 0; i < number; i++)
                {
                    workArray[i] = (ChallengeData.ChallengeStatus)savedArray[i];
                }
            }

            return workArray;
        }

        private static void loadTournament()
        {
            // MAX_TOURNAMENT_LIVES is used only when no attempts were stored.
            GameModeTournament.TourneyData.Attempts =  PlayerPrefs.GetInt("TourneyAttempts", MAX_TOURNAMENT_LIVES);
            tournamentLoaded = true;
        }

        /// <summary>
        /// Unlike the other loaders, this does not set videoAdInfoLoaded, so the count is read
        /// again on every LoadAllData.
        /// </summary>
        private static void loadVideoAdInfo()
        {
            CoreData.TodayAdViewsCount = PlayerPrefs.GetInt("TodayAdViewsCount", 0);
        }

        /// <summary>
        /// Without a stored value, returns the current UTC time as formatted by DateTime.ToString
        /// under the current culture.
        /// </summary>
        public static string GetSaveTime()
        {
            return PlayerPrefs.GetString("currentTimeState", DateTime.UtcNow.ToString());
        }

        /// <summary>
        /// completedEventsLoaded is set only when at least one event was stored, so an empty list
        /// is read again on each LoadAllData and CompletedSpecialEvents keeps its previous value.
        /// </summary>
        private static void loadCompletedEvents()
        {
            string[] completedSpecialEvents = PlayerPrefsX.GetStringArray("SpecialEvents");

            if (completedSpecialEvents.Length > 0)
            {
                CoreData.CompletedSpecialEvents = (completedSpecialEvents).ToList();
                completedEventsLoaded = true;
            }
        }

        /// <summary>
        /// Loads the text asset "Data/&lt;name&gt;" from Resources and parses it as XML. A load
        /// that returns null gives an empty XDocument, whose Root is null, while malformed text
        /// still throws from XDocument.Parse.
        /// </summary>
        private static XDocument loadXDoc(string docFileName)
        {
            TextAsset data = new TextAsset();
            try
            {
                data = Resources.Load("Data/" + docFileName) as TextAsset;
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }


            if (data == null)
            {
                Debug.LogWarning("Can`t load config");
                return new XDocument();
            }
            return XDocument.Parse(data.text);
        }

        /// <summary>
        /// Only marks the build number as loaded; nothing is read.
        /// </summary>
        public static void LoadBuildNumber()
        {
            BuildNumberWasLoaded = true;
        }

        /// <summary>
        /// Returns the first child of the named container whose "id" attribute equals levelId, or
        /// the root's "baseRover" element when none matches. A child without an "id" attribute
        /// throws.
        /// </summary>
        private static XElement getElementById(ref XDocument dataTasks, string nameOfContainingTag, int levelId)
        {
            foreach (XElement element in dataTasks.Root.Element(nameOfContainingTag).Elements())
            {
                var id = Convert.ToInt32(element.Attribute("id").Value);
                if (id == levelId)
                {
                    return element;
                }
            }
            return dataTasks.Root.Element("baseRover");
        }

        /// <summary>
        /// Parses a rover layout into PreloadedRoverZone, then clears DailyRoverZoneIsClear. '#'
        /// separates 5 slots, '|' separates 10 parts, and each part is "type:scale". Shorter
        /// strings throw.
        /// </summary>
        private static void loadRoverByString(string zoneShortstring)
        {
            List<string> partsInfo = zoneShortstring.Split('#').ToList();
            for (var i = 0; i < 5; i++)
            {
                string[] zoneOneSlot = partsInfo[i].Split('|');
                for (var j = 0; j < 10; j++)
                {
                    CoreDataShop.PartType partType =
                        (CoreDataShop.PartType)Convert.ToInt32(zoneOneSlot[j].Split(':')[0]);
                    float scale = (float)Convert.ToDouble(zoneOneSlot[j].Split(':')[1]);

                    CoreData.CarConstructor.PreloadedRoverZone[i, j] =
                        new CoreData.CarConstructor.PartShortInfo(partType, scale);
                }
            }

            CoreData.CarConstructor.DailyRoverZoneIsClear = false;
        }

        /// <summary>
        /// Reads the "rover" attribute of the element matching levelId, or of the "baseRover"
        /// fallback, and loads it into the preloaded zone.
        /// </summary>
        private static void loadRover(string nameOfFileConfig, string nameOfContainingTag, int levelId)
        {
            XDocument dataTasks = loadXDoc(nameOfFileConfig);

            XElement element = getElementById(ref dataTasks, nameOfContainingTag, levelId);
            loadRoverByString(element.Attribute("rover").Value);
        }

        /// <summary>
        /// Parses "3:2|5:1|" into {3:2, 5:1}. It stops at the first empty piece, so a trailing '|'
        /// is accepted but anything after an empty piece is ignored. A type listed twice throws
        /// from Add.
        /// </summary>
        private static Dictionary<CoreDataShop.PartType, int> loadPartsByString(string zoneShortstring)
        {
            Dictionary<CoreDataShop.PartType, int> zone = new Dictionary<CoreDataShop.PartType, int>();
            List<string> partsInfo = zoneShortstring.Split('|').ToList();
            foreach (var str in partsInfo)
            {
                if (str.Equals(string.Empty))
                {
                    break;
                }
                string[] values = str.Split(':');
                CoreDataShop.PartType key = (CoreDataShop.PartType) Convert.ToInt32(values[0]);
                int value = Convert.ToInt32(values[1]);

                zone.Add(key, value);
            }
            return zone;
        }

        /// <summary>
        /// Same element lookup as loadRover, returning part counts from the "parts" attribute.
        /// </summary>
        private static Dictionary<CoreDataShop.PartType, int> loadParts(string nameOfFileConfig, string nameOfContainingTag, int levelId)
        {
            XDocument dataTasks = loadXDoc(nameOfFileConfig);

            XElement element = getElementById(ref dataTasks, nameOfContainingTag, levelId);
            return loadPartsByString(element.Attribute("parts").Value);

        }

        /// <summary>
        /// Each public loader names its XML asset and container tag, and the index selects the
        /// element by its id attribute.
        /// </summary>
        public static void LoadHalloweenChallengeConfig(int challengeIndex)
        {
            loadRover("HalloweenChallengeConfig", "halloweenChallenge", challengeIndex);
        }

        public static void LoadDailyMission(int dailyMissionIndex)
        {
            loadRover("DailyMissionConfig", "dailyMission", dailyMissionIndex);
        }

        /// <summary>
        /// Returns the part counts for one asteroid mission, looked up by its id attribute.
        /// </summary>
        public static Dictionary<CoreDataShop.PartType, int> LoadAsteroidMission(int asteroidMissionIndex, bool isDevMod = false)
        {
            return loadParts("AsteroidMissionConfig", "asteroidMission", asteroidMissionIndex);
        }

        /// <summary>
        /// Returns DateTime.MinValue when the key is absent, and TryParse also leaves MinValue when
        /// the stored text does not parse.
        /// </summary>
        public static DateTime GetLastJoinDateByEventName(string eventName)
        {
            DateTime fileDate = DateTime.MinValue;

            string pKey = "SpecialEventLastJoinDate_" + eventName;
            if (PlayerPrefs.HasKey(pKey))
            {
                DateTime.TryParse(PlayerPrefs.GetString(pKey), out fileDate);
            }
            return fileDate;
        }

        /// <summary>
        /// Each stored loot name maps to true; a name stored twice throws from Add.
        /// </summary>
        public static Dictionary<string, bool> GetLootsByEventName(string eventName)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            string[] received = PlayerPrefsX.GetStringArray("SpecialEvent_" + eventName);
            foreach (string lootTypeString in received)
            {
                result.Add(lootTypeString, true);
            }

            return result;
        }

        /// <summary>
        /// Returns a new list copied from the stored array.
        /// </summary>
        public static List<string> GetNotifiedSpecialEventsOnStart()
        {
            string[] notifyEvents = PlayerPrefsX.GetStringArray("SpecialEventsStartNotify");
            List<string> result = new List<string>(notifyEvents);

            return result;
        }

        /// <summary>
        /// Restores one trophy's state. An ID not in AllTrophies is ignored, and a trophy with
        /// nothing saved is set to NOT_COMPLETE. Only the first row is checked by CheckData, and a
        /// rejected row set is deleted and treated as empty.
        /// </summary>
        public static void GetTrophyData(int trDataId)
        {
            TrophyData trData;

            if (CoreDataShop.AllTrophies.ContainsKey(trDataId))
            {
                trData = CoreDataShop.AllTrophies[trDataId];
            }
            else
            {
                return;
            }

            if (!PlayerPrefs.HasKey("Trophy_" + trDataId.ToString()))
            {
                trData.SetState(TrophyData.TrophyState.NOT_COMPLETE);
                return;
            }
            string dataKey = "Trophy_" + trDataId.ToString();
            string[] dataRow = PlayerPrefsX.GetStringArray(dataKey);

            if (dataRow.Length > 0 && !CoreDataProtection.CheckData(dataKey, dataRow[0].ToString()))
            {
                dataRow = new string[0];
                PlayerPrefs.DeleteKey(dataKey);
            }

            foreach (string row in dataRow)
            {
                // Rows are "type=value" with integers on both sides; only State rows are applied,
                // setting the state cast from the value.
                string[] dataType = row.Split('=');
                TrophyData.TrophyDataType type = (TrophyData.TrophyDataType) Convert.ToInt32(dataType[0]);
                switch (type)
                {
                    case TrophyData.TrophyDataType.State:
                        trData.SetState((TrophyData.TrophyState) Convert.ToInt32(dataType[1]));
                        break;
                }
            }

            Debug.Log("GetTrophyData " + trDataId + " complete.");
        }

        /// <summary>
        /// Mirrors GetTrophyData for trophy tasks, using the task ID's integer value in the key and
        /// setting State directly.
        /// </summary>
        public static void GetTrophyTaskData(CoreDataShop.TrophyTask rtTaskID)
        {
            BaseTrophyTask rtTask;

            if (CoreDataShop.AllTrophyTask.ContainsKey(rtTaskID))
            {
                rtTask = CoreDataShop.AllTrophyTask[rtTaskID];
            }
            else
            {
                return;
            }

            if (!PlayerPrefs.HasKey("TrophyTask_" + (int) rtTaskID))
            {
                rtTask.State = BaseTrophyTask.TrophyTaskState.NOT_COMPLETE;
                return;
            }
            string dataKey = "TrophyTask_" + (int) rtTaskID;
            string[] dataRow = PlayerPrefsX.GetStringArray(dataKey);

            if (dataRow.Length > 0 && !CoreDataProtection.CheckData(dataKey, dataRow[0].ToString()))
            {
                dataRow = new string[0];
                PlayerPrefs.DeleteKey(dataKey);
            }

            foreach (string row in dataRow)
            {
                string[] dataType = row.Split('=');
                BaseTrophyTask.TrophyTaskDataType type = (BaseTrophyTask.TrophyTaskDataType) Convert.ToInt32(dataType[0]);
                switch (type)
                {
                    case BaseTrophyTask.TrophyTaskDataType.State:
                        rtTask.State = (BaseTrophyTask.TrophyTaskState) Convert.ToInt32(dataType[1]);
                        break;
                }
            }

            Debug.Log("GetTrophyTaskData " + rtTaskID + " complete.");
        }
    }
}
