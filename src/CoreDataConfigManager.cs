/*
 * Applies a remote game configuration: it downloads an encrypted parameter list, turns it into
 * ConfigParametr entries and writes each entry into static tuning values across the shop, level,
 * ad, mini-game and challenge code. LoadParametrs is the entry point. It may decline to load
 * during gameplay states or when the analytics session count has not changed; otherwise it raises
 * LoadingConfigWasStarted and posts the request. The response callbacks decrypt and parse the body
 * and pass the list to LoadConfigParam. LoadConfigParam persists the raw parameters, checks the
 * "doc" timestamp and then sends each key to a small setter helper. ConfigWasLoaded and the two
 * static events carry the outcome to the rest of the game.
 */
using System;
using System.Collections.Generic;
using RC.Crypt;

using System.Globalization;
using UnityEngine;
using System.Linq;
using RC;
using RC.DataItem;
using RC.Level;
using RC.MiniGame;
using RC.UI;

/// <summary>
/// Static-only holder for the config loading flow; every member is static, so there is one shared
/// load state per process and no instance is ever needed.
/// </summary>
public class CoreDataConfigManager
{
	/// <summary>
	/// Address that loadParametrs posts to through WWWManager. Changing it redirects every config
	/// download, because no other address is read anywhere in the class.
	/// </summary>
	public const string DEFAULT_CONFIG_LINK = "http://config.rovercraft.example/rovercraft.android";
	/// <summary>
	/// Key handed to CryptUtils.DecryptString together with the response bytes. The server payload
	/// must have been produced with the matching key, or the decrypted text will not parse into
	/// parameters.
	/// </summary>
	public const ulong DEFAULT_XOR_KEY = 0xDEADBEEFL;

    /// <summary>
    /// Set to true after a successful download, and also when LoadParametrs chooses to skip
    /// loading, so that code waiting on it can continue. It is reset to false by either error path.
    /// LoadParametrs only starts a request while it is false.
    /// </summary>
    public static bool ConfigWasLoaded = false;

    /// <summary>
    /// Raised just before a download request is created. It starts as an empty lambda so the call
    /// in LoadParametrs needs no null check, as long as subscribers use += instead of assigning
    /// null.
    /// </summary>
    public static System.Action LoadingConfigWasStarted = () =>
    { };

    /// <summary>
    /// Raised once per download attempt with the result of LoadConfigParam on success, or false on
    /// any download error. A successful download whose "doc" timestamp is not newer still reports
    /// false, because nothing was applied.
    /// </summary>
    public static System.Action<bool> LoadingConfigWasComplete = (configWasApply) =>
    { };
   

    /// <summary>
    /// Last analytics session count seen by LoadParametrs. It starts at 0 on each launch, so the
    /// first call in a process always differs from a stored count of 1 or more and is allowed to
    /// load.
    /// </summary>
    private static int currentSessionCounter = 0;
    /// <summary>
    /// Applies a parsed parameter list and returns true once the list has been walked, or false
    /// when the list is null or when its "doc" timestamp is not newer than the one stored.
    /// forceLoad skips only the timestamp comparison. Each key is handled inside its own try block,
    /// so a bad or unknown entry is logged and the loop moves on to the next one.
    /// </summary>
    public static bool LoadConfigParam(List<ConfigParametr> gameParam, bool forceLoad = false)
    {
		bool configWasApply = false;
        // A null list returns false before anything is saved, so the stored copy of earlier
        // parameters stays untouched.
        if (gameParam == null)
        {
            return configWasApply;
        }

        // The raw list is persisted before the freshness check, so even a stale download replaces
        // the saved parameter arrays.
        SaveTorralioParam(gameParam);
        
        // First pass only looks for the "doc" key. The freshness decision has to be made before
        // the second pass changes any game values. If there are several "doc" entries, each one is
        // checked in turn.
        foreach (ConfigParametr param in gameParam)
        {
            if (param.Key.Equals("doc"))
            {
                string docString = param.GetStringValue();
                try
                {
                    // The format uses hyphens between hour, minute and second, three fractional
                    // digits, and literal T and Z characters. Any other shape throws and lands in
                    // the catch below.
                    DateTime docTime = DateTime.ParseExact(docString, "yyyy-MM-ddTHH-mm-ss.fffZ", CultureInfo.InvariantCulture);
                    // The last accepted timestamp is kept as a ticks string, because PlayerPrefs
                    // has no 64-bit integer type. The default "0" means the first config ever
                    // received always counts as newer.
                    long oldTicks = (long)Convert.ToUInt64(PlayerPrefs.GetString("OldTicksTime", "0"));
                    // Ticks are compared strictly, so an equal timestamp counts as not newer. With
                    // forceLoad the stored ticks are overwritten even when the incoming timestamp
                    // is older.
                    if (docTime.Ticks > oldTicks || forceLoad)
                    {
                        PlayerPrefs.SetString("OldTicksTime", docTime.Ticks.ToString());
                        Debug.Log("ConfigParser: New data was actual;");
                    }
                    else
                    {
                        Debug.Log("ConfigParser: New data not actual;");
                        // Returning here leaves every game value unchanged, but the parameter
                        // arrays saved above already hold the new list.
                        return configWasApply;
                    }
                }
                catch (Exception ex)
                {
                    // A timestamp that fails to parse is only logged. No return happens, so the
                    // config is then applied as if it were newer, and the stored ticks stay as
                    // they were.
                    Debug.LogError("ConfigParser: problem of parsing: " + docString + "; ex: " + ex.Message);
                }
            }
        }

        // Second pass applies every entry in list order. If a key appears twice, the later entry
        // wins, because each case overwrites its target.
        foreach (ConfigParametr param in gameParam)
        {
            Debug.Log("Config param: " + param);
            // The try block wraps a single parameter, so an exception from one setter or from an
            // unknown key cannot stop the entries after it.
            try
            {
                switch (param.Key)
                {
                    case "game_runs_before_rateme_dialog":
                        {
                            // Passing the current value as the default means a parameter without a
                            // "value" sub-key leaves the setting as it was. Most scalar cases
                            // below follow the same pattern.
                            CoreData.RATE_ME_COUNT = param.GetIntValue("value", CoreData.RATE_ME_COUNT);
                            break;
                        }
                    
                    case "game_refuel_coef":
                        {

							// The config sends a fraction, while CoreData keeps an integer
							// percentage. With a stored 150 the default passed in is 1.5; a config
							// value of 1.25 becomes (int)(1.25*100) = 125. The cast truncates
							// toward zero, it does not round.
							CoreData.REFUEL_COEF = (int)((param.GetFloatValue("value", (float)CoreData.REFUEL_COEF/100) )*100);
							break;
                        }
                    
                    case "game_coins_for_video_coef":
                        {

							// Same fraction-to-percentage conversion as the refuel coefficient.
							// For example, 0.8 from the server is stored as 80.
							CoreData.GAME_COINS_FOR_VIDEO_COEF = (int)((param.GetFloatValue("value", (float)CoreData.GAME_COINS_FOR_VIDEO_COEF/100) )*100);
							break;
                        }
           
                    case "game_coins_in_box":
                        {
							// Coin amounts, the starting balance and the airtime bonus are plain
							// integers, copied as they are into their static holders, with the
							// current value as the fallback.
							CoreDataShop.CoinsInDropBox = param.GetIntValue("value", CoreDataShop.CoinsInDropBox);
                            break;
                        }

                    case "game_coins_for_video":
                        {
                            CoreData.GAME_COINS_FOR_VIDEO = param.GetIntValue("value", CoreData.GAME_COINS_FOR_VIDEO);
                            break;
                        }

                    case "game_coins_for_videoadd":
                        {
                            CoreData.GAME_COINS_FOR_VIDEO_ADD = param.GetIntValue("value", CoreData.GAME_COINS_FOR_VIDEO_ADD);
                            break;
                        }

                    case "game_coins_for_videocap":
                        {
                            CoreData.GAME_COINS_FOR_VIDEO_CAP = param.GetIntValue("value", CoreData.GAME_COINS_FOR_VIDEO_CAP);
                            break;
                        }

                    case "game_coins_starting_balance":
                        {
                            CoreDataLoader.coinsStartingBalance = param.GetIntValue("value", CoreDataLoader.coinsStartingBalance);
                            break;
                        }

                    case "game_airtime_bonus":
                        {
                            CoreDataShop.CountOfCoinsPerTime = param.GetIntValue("value", CoreDataShop.CountOfCoinsPerTime);
                            break;
                        }

                    case "location_halloween":
                        {
                            // Every location_* key goes through setConfigForLevel. That helper
                            // creates the level entry when it is missing, so a new location only
                            // needs a new case that maps the key to its LevelName.
                            setConfigForLevel(Level.LevelName.Halloween, param);
                            break;
                        }

                    case "location_mercury":
                        {
                            setConfigForLevel(Level.LevelName.Mercury, param);
                            break;
                        }

                    case "location_venus":
                        {
                            setConfigForLevel(Level.LevelName.Venus, param);
                            break;
                        }

                    case "location_earth":
                        {
                            setConfigForLevel(Level.LevelName.Earth, param);
                            break;
                        }

                    case "location_mars":
                        {
                            setConfigForLevel(Level.LevelName.Mars, param);
                            break;
                        }

                    case "location_pso318":
                        {
                            setConfigForLevel(Level.LevelName.PSO318, param);
                            break;
                        }

                    case "location_charon":
                        {
                            setConfigForLevel(Level.LevelName.Charon, param);
                            break;
                        }

                    case "location_cyber931":
                        {
                            setConfigForLevel(Level.LevelName.Cyber931, param);
                            break;
                        }
                    
                    case "location_pandora":
                        {
                            setConfigForLevel(Level.LevelName.Pandora, param);
                            break;
                        }
                    
                    case "location_moon":
                        {
                            setConfigForLevel(Level.LevelName.Moon, param);
                            break;
                        }
                    
                    case "location_uranus":
                        {
                            setConfigForLevel(Level.LevelName.Uranus, param);
                            break;
                        }
                    
                    case "location_neptune":
                        {
                            setConfigForLevel(Level.LevelName.Neptune, param);
                            break;
                        }
                    
                    case "location_polaris":
                        {
                            setConfigForLevel(Level.LevelName.Polaris, param);
                            break;
                        }
                    
                    case "location_steamcraft":
                        {
                            setConfigForLevel(Level.LevelName.Steamcraft, param);
                            break;
                        }
                    
                    case "location_enceladus":
                        {
                            setConfigForLevel(Level.LevelName.Enceladus, param);
                            break;
                        }
                    
                    case "location_comet":
                        {
                            setConfigForLevel(Level.LevelName.Comet, param);
                            break;
                        }
                    
                    case "location_titan":
                        {
                            setConfigForLevel(Level.LevelName.Titan, param);
                            break;
                        }
                    
                        case "iap_coins1":
                        {
							// Each coin pack entry in CoreDataShop.Purchases must already exist. A
							// missing PurchaseType throws from the dictionary indexer, and the
							// per-parameter catch logs it.
							CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_1].GameCoins.Money =
                                param.GetIntValue("value", CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_1].GameCoins.Money);
                            break;
                        }

                    case "iap_coins2":
                        {
                            CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_2].GameCoins.Money = 
                                param.GetIntValue("value", CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_2].GameCoins.Money);
                            break;
                        }

                    case "iap_coins3":
                        {
							CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_3].GameCoins.Money =
                                param.GetIntValue("value", CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_3].GameCoins.Money);
                            break;
                        }

                    case "iap_coins4":
                        {
							CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_4].GameCoins.Money =
                                param.GetIntValue("value", CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_4].GameCoins.Money);
                            break;
                        }

                    case "iap_coins5":
                        {
							CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_5].GameCoins.Money =
                                param.GetIntValue("value", CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_5].GameCoins.Money);
                            break;
                        }

                    case "iap_most_popular":
                        {
                            // The config counts packs from 1, while the enum is offset from
                            // COINS_PACK_START. A value of 1 selects COINS_PACK_START, and a value
                            // of 3 selects COINS_PACK_START + 2. No default is passed here, unlike
                            // the neighbouring cases.
                            CoreDataShop.MostPopularCointPack = CoreDataShop.PurchaseType.COINS_PACK_START + param.GetIntValue("value") - 1;
                            break;
                        }

                    case "part_prices_frame":
                        {
                            // Every part_prices_* key runs setPartInfo, which first sets prices
                            // and the upgrade coefficient and then the property texts for the
                            // mapped PartType. The key text and the enum member name do not always
                            // match, so the mapping lives only in these cases.
                            setPartInfo(CoreDataShop.PartType.box_base, param);
                            break;
                        }

                    case "part_prices_gyroscope":
                        {
                            setPartInfo(CoreDataShop.PartType.gyroscope, param);
                            break;
                        }

                    case "part_prices_battery":
                        {
                            setPartInfo(CoreDataShop.PartType.battery_base, param);
                            break;
                        }

                    case "part_prices_turbine":
                        {
                            setPartInfo(CoreDataShop.PartType.turbine, param);
                            break;
                        }

                    case "part_prices_wheel_simple":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_base, param);
                            break;
                        }

                    case "part_prices_wheel_steel":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_steel, param);
                            break;
                        }

                    case "part_prices_wheel_nofriction":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_nofriction, param);
                            break;
                        }

                    case "part_prices_wheel_roller":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_roller, param);
                            break;
                        }

                    case "part_prices_accumulator":
                        {
                            setPartInfo(CoreDataShop.PartType.battery_accumulator, param);
                            break;
                        }

                    case "part_prices_triframe":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_triframe, param);
                            break;
                        }

                    case "part_prices_wheel_sport":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_sport, param);
                            break;
                        }

                    case "part_prices_skullframe":
                        {
                            setPartInfo(CoreDataShop.PartType.box_skul, param);
                            break;
                        }

                    case "part_prices_hardyframe":
                        {
                            setPartInfo(CoreDataShop.PartType.box_hardy, param);
                            break;
                        }

                    case "part_prices_jet":
                        {
                            setPartInfo(CoreDataShop.PartType.jet, param);
                            break;
                        }

                    case "part_prices_exhaust":
                        {
                            setPartInfo(CoreDataShop.PartType.exhaust, param);
                            break;
                        }

                    case "part_prices_cornerframe":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_base, param);
                            break;
                        }

                    case "part_prices_starter_wheel":
                        {
							setPartInfo(CoreDataShop.PartType.wheel_starterpack, param);
                            break;
                        }

                    case "part_prices_starter_battery":
                        {
                            setPartInfo(CoreDataShop.PartType.battery_starterpack, param);
                            break;
                        }

                    case "part_prices_starter_corner":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_starterpack, param);
                            break;
                        }

                    case "part_prices_starter_frame":
                        {
                            setPartInfo(CoreDataShop.PartType.box_starterpack, param);
                            break;
                        }

                    case "part_prices_xmas_frame_lights":
                        {
                            setPartInfo(CoreDataShop.PartType.box_xmas_lights, param);
                            break;
                        }

                    case "part_prices_xmas_frame_ho":
                        {
                            setPartInfo(CoreDataShop.PartType.box_xmas_ho, param);
                            break;
                        }

                    case "part_prices_xmas_corner":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_xmas, param);
                            break;
                        }

                    case "part_prices_xmas_wheel":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_xmas, param);
                            break;
                        }

                    case "part_prices_carbon_wheel":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_carbon, param);
                            break;
                        }
                    case "part_prices_carbon_battery":
                        {
                            setPartInfo(CoreDataShop.PartType.battery_carbon, param);
                            break;
                        }

                    case "part_prices_carbon_corner":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_carbon, param);
                            break;
                        }

                    case "part_prices_carbon_frame":
                        {
                            setPartInfo(CoreDataShop.PartType.box_carbon, param);
                            break;
                        }

                    case "part_prices_carbon_generator":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_carbon_generator, param);
                            break;
                        }

                    case "part_prices_carbon_spoiler":
                        {
                            setPartInfo(CoreDataShop.PartType.spoiler_carbon, param);
                            break;
                        }

                    case "part_prices_bigfoot_battery":
                        {
                            setPartInfo(CoreDataShop.PartType.tank_bigfoot, param);
                            break;
                        }

                    case "part_prices_bigfoot_corner":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_bigfoot, param);
                            break;
                        }

                    case "part_prices_bigfoot_frame":
                        {
                            setPartInfo(CoreDataShop.PartType.box_bigfoot, param);
                            break;
                        }

                    case "part_prices_bigfoot_exhaust":
                        {
                            setPartInfo(CoreDataShop.PartType.exhaust_bigfoot, param);
                            break;
                        }

                    case "part_prices_bigfoot_half_frame":
                        {
                            setPartInfo(CoreDataShop.PartType.halfBox_bigfoot, param);
                            break;
                        }

                    case "part_prices_bigfoot_bumper":
                        {
                            setPartInfo(CoreDataShop.PartType.bumper_bigfoot, param);
                            break;
                        }

                    case "part_prices_bigfoot_front_wheel":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_bigfoot_front, param);
                            break;
                        }

                    case "part_prices_bigfoot_rear_wheel":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_bigfoot_back, param);
                            break;
                        }

                    case "part_prices_battery_halloween":
                        {
                            setPartInfo(CoreDataShop.PartType.battery_halloween, param);
                            break;
                        }

                    case "part_prices_box_halloween":
                        {
                            setPartInfo(CoreDataShop.PartType.box_halloween, param);
                            break;
                        }

                    case "part_prices_corner_halloween":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_halloween, param);
                            break;
                        }

                    case "part_prices_corner_halloween_light":
                        {
                            setPartInfo(CoreDataShop.PartType.corner_halloween_light, param);
                            break;
                        }

                    case "part_prices_exhaust_halloween":
                        {
                            setPartInfo(CoreDataShop.PartType.exhaust_halloween, param);
                            break;
                        }

                    case "part_prices_wheel_halloween_back":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_halloween_back, param);
                            break;
                        }

                    case "part_prices_wheel_halloween_front":
                        {
                            setPartInfo(CoreDataShop.PartType.wheel_halloween_front, param);
                            break;
                        }

                    case "part_upgrade_prices":
                        {
                            // The shared upgrade price table is read with the same uN sub-key
                            // rules as part prices. Its length also sets the maximum upgrade
                            // level.
                            setUpgradePrices(param);
                            break;
                        }
                    
                    case "cockpit_base":
                        {
                            // CockpitID members are passed straight into an int parameter, so they
                            // are integer constants that double as indexes into
                            // CoreDataShop.AllEquipComplect. Each cockpit takes a price and a mass
                            // limit.
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_base, param);
                            break;
                        }

                    case "cockpit_hitech":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_hitech, param);
                            break;
                        }

                    case "cockpit_black":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_black, param);
                            break;
                        }

                    case "cockpit_xmas_sleight":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_xmas_sleight, param);
                            break;
                        }

                    case "cockpit_xmas_red":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_xmas_red, param);
                            break;
                        }

                    case "cockpit_carbon":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_carbon, param);
                            break;
                        }

                    case "cockpit_starter":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_startrerpack, param);
                            break;
                        }

                    case "cockpit_bigfoot":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_bigfoot, param);
                            break;
                        }

                    case "cockpit_halloween":
                        {
                            setCockpitInfo(RC.UI.GarageCockpitSelectionController.CockpitID.cockpit_halloween, param);
                            break;
                        }


                    case "cloth_price_helmet_cosmonaut":
                        {
							// Helmet, torso and leg keys only set a price. The ShopItemId member
							// is cast to int and used as the index into
							// CoreDataShop.AllEquipComplect, so that collection must already hold
							// an entry at that index.
							setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_cosmonaut, param);
                            break;
                        }

                    case "cloth_price_helmet_hitech":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_hitech, param);
                            break;
                        }

                    case "cloth_price_helmet_astronaut":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_astronaut, param);
                            break;
                        }

                    case "cloth_price_helmet_skull":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_skull, param);
                            break;
                        }

                    case "cloth_price_helmet_biker":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_biker, param);
                            break;
                        }

                    case "cloth_price_helmet_robot":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_robot, param);
                            break;
                        }

                    case "cloth_price_helmet_horned":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_horned, param);
                            break;
                        }

                    case "cloth_price_helmet_xmas":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_xmas, param);
                            break;
                        }

                    case "cloth_price_helmet_starter":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_starterpack, param);
                            break;
                        }

                    case "cloth_price_helmet_carbon":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_carbon, param);
                            break;
                        }

                    case "cloth_price_helmet_swat":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_swat, param);
                            break;
                        }

                    case "cloth_price_helmet_airforce":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_airforce, param);
                            break;
                        }

                    case "cloth_price_helmet_chilly":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_chilly, param);
                            break;
                        }

                    case "cloth_price_helmet_cyber":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_cyber, param);
                            break;
                        }

                    case "cloth_price_helmet_prot":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_prot, param);
                            break;
                        }

                    case "cloth_price_helmet_shark":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_shark, param);
                            break;
                        }

                    case "cloth_price_helmet_diver":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_diver, param);
                            break;
                        }

                    case "cloth_price_helmet_deadahead":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_deadahead, param);
                            break;
                        }

                    case "cloth_price_helmet_ufo":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_ufo, param);
                            break;
                        }

                    case "cloth_price_helmet_monk":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_monk, param);
                            break;
                        }

                    case "cloth_price_helmet_assassin":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_assassin, param);
                            break;
                        }

                    case "cloth_price_helmet_watery":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_watery, param);
                            break;
                        }

                    case "cloth_price_helmet_franky":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_franky, param);
                            break;
                        }

                    case "cloth_price_helmet_skelly":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_skelly, param);
                            break;
                        }

                    case "cloth_price_helmet_witch":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_witch, param);
                            break;
                        }

                    case "cloth_price_helmet_death":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_death, param);
                            break;
                        }

                    case "cloth_price_helmet_devil":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_devil, param);
                            break;
                        }

                    case "cloth_price_helmet_ghost":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_ghost, param);
                            break;
                        }

                    case "cloth_price_helmet_mummy":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_mummy, param);
                            break;
                        }

                    case "cloth_price_helmet_werwolf":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_werwolf, param);
                            break;
                        }

                    case "cloth_price_helmet_zombie":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_zombie, param);
                            break;
                        }

                    case "cloth_price_helmet_deer":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_deer, param);
                            break;
                        }

                    case "cloth_price_helmet_elf":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_elf, param);
                            break;
                        }

                    case "cloth_price_helmet_krampus":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_krampus, param);
                            break;
                        }

                    case "cloth_price_helmet_snowman":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_snowman, param);
                            break;
                        }

                    case "cloth_price_helmet_dino":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_dino, param);
                            break;
                        }

                    case "cloth_price_helmet_alien":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_alien, param);
                            break;
                        }

                    case "cloth_price_helmet_halloween":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.helmet_halloween_halloween, param);
                            break;
                        }

                    case "cloth_price_torso_hitech":
                        {
							setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_hitech, param);
                            break;
                        }

                    case "cloth_price_torso_astronaut":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_astronaut, param);
                            break;
                        }

                    case "cloth_price_torso_cosmonaut":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_cosmonaut, param);
                            break;
                        }

                    case "cloth_price_torso_xmas":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_xmas, param);
                            break;
                        }

                    case "cloth_price_torso_starter":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_starterpack, param);
                            break;
                        }

                    case "cloth_price_torso_carbon":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_carbon, param);
                            break;
                        }

                    case "cloth_price_torso_watery":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_watery, param);
                            break;
                        }

                    case "cloth_price_torso_franky":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_franky, param);
                            break;
                        }

                    case "cloth_price_torso_skelly":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_skelly, param);
                            break;
                        }

                    case "cloth_price_torso_witch":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_witch, param);
                            break;
                        }

                    case "cloth_price_torso_death":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_death, param);
                            break;
                        }

                    case "cloth_price_torso_devil":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_devil, param);
                            break;
                        }

                    case "cloth_price_torso_ghost":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_ghost, param);
                            break;
                        }

                    case "cloth_price_torso_mummy":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_mummy, param);
                            break;
                        }
                    
                    case "cloth_price_torso_werwolf":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_werwolf, param);
                            break;
                        }

                    case "cloth_price_torso_zombie":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_halloween_zombie, param);
                            break;
                        }

                    case "cloth_price_torso_deer":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_deer, param);
                            break;
                        }

                    case "cloth_price_torso_elf":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_elf, param);
                            break;
                        }

                    case "cloth_price_torso_krampus":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_krampus, param);
                            break;
                        }

                    case "cloth_price_torso_snowman":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_snowman, param);
                            break;
                        }

                    case "cloth_price_torso_dino":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_dino, param);
                            break;
                        }

                    case "cloth_price_torso_alien":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.torso_alien, param);
                            break;
                        }

                    case "cloth_price_legs_hitech":
                        {
							setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_hitech, param);
                            break;
                        }

                    case "cloth_price_legs_astronaut":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_astronaut, param);
                            break;
                        }

                    case "cloth_price_legs_cosmonaut":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_cosmonaut, param);
                            break;
                        }

                    case "cloth_price_legs_xmas":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_xmas, param);
                            break;
                        }

                    case "cloth_price_legs_starter":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_starterpack, param);
                            break;
                        }

                    case "cloth_price_legs_carbon":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_carbon, param);
                            break;
                        }

                    case "cloth_price_legs_watery":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_watery, param);
                            break;
                        }

                    case "cloth_price_legs_franky":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_franky, param);
                            break;
                        }

                    case "cloth_price_legs_skelly":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_skelly, param);
                            break;
                        }

                    case "cloth_price_legs_witch":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_witch, param);
                            break;
                        }

                    case "cloth_price_legs_death":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_death, param);
                            break;
                        }

                    case "cloth_price_legs_devil":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_devil, param);
                            break;
                        }

                    case "cloth_price_legs_ghost":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_ghost, param);
                            break;
                        }

                    case "cloth_price_legs_mummy":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_mummy, param);
                            break;
                        }

                    case "cloth_price_legs_werwolf":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_werwolf, param);
                            break;
                        }

                    case "cloth_price_legs_zombie":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_halloween_zombie, param);
                            break;
                        }

                    case "cloth_price_legs_deer":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_deer, param);
                            break;
                        }

                    case "cloth_price_legs_elf":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_elf, param);
                            break;
                        }

                    case "cloth_price_legs_krampus":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_krampus, param);
                            break;
                        }

                    case "cloth_price_legs_snowman":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_snowman, param);
                            break;
                        }

                    case "cloth_price_legs_dino":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_dino, param);
                            break;
                        }

                    case "cloth_price_legs_alien":
                        {
                            setEquipmentInfoPrice((int)CoreDataShop.ShopItemId.legs_alien, param);
                            break;
                        }

                    case "ad_before_starts":
                        {
                            // The ad pacing integers are copied as they are. Their meaning,
                            // whether counts, hours or seconds, is interpreted by CoreDataSocial
                            // and not here.
                            CoreDataSocial.AdBeforeStartsIteration = param.GetIntValue("value", CoreDataSocial.AdBeforeStartsIteration);
                            break;
                        }

                    case "ad_before_hours":
                        {
                            CoreDataSocial.AdBeforeHours = param.GetIntValue("value", CoreDataSocial.AdBeforeHours);
                            break;
                        }

                    case "ad_stopads_enabled":
                        {
                            // Only an exact value of 1 turns the flag on. Any other number, or a
                            // missing value through the default 0, turns it off instead of keeping
                            // the previous state.
                            CoreDataSocial.AdStopEnabled =  param.GetIntValue("value",0) == 1 ? true : false;
                            break;
                        }

                    case "ad_kiip_enabled":
                        {
                            CoreDataSocial.AdKiipEnabled = param.GetIntValue("value",0) == 1 ? true : false;
                            break;
                        }

                    case "ad_kiip_timer":
                        {
                            CoreDataSocial.AdKiipTimer = param.GetIntValue("value", CoreDataSocial.AdKiipTimer);
                            break;
                        }

                    case "ad_kiip_warmup":
                        {
                            CoreDataSocial.AdKiipWarmup = param.GetIntValue("value", CoreDataSocial.AdKiipWarmup);
                            break;
                        }

                    case "ad_timer":
                        {
                            CoreDataSocial.AdTimer = param.GetIntValue("value", CoreDataSocial.AdTimer);
                            break;
                        }

                    case "ad_warmup":
                        {
                            CoreDataSocial.AdWarmup = param.GetIntValue("value", CoreDataSocial.AdWarmup);
                            break;
                        }

                    case "game_coins_rewardvideo_coef":
                        {
                            // Unlike the coin coefficients above, this coefficient is stored as
                            // the float received, with no percentage scaling.
                            CoreDataSocial.GameCoinsRewardvideoCoef = param.GetFloatValue("value", CoreDataSocial.GameCoinsRewardvideoCoef);
                            break;
                        }

                    case "ad_video_checkpoint_prob":
                        {
                            CoreDataSocial.AdVideoCheckpointProb = param.GetIntValue("value", CoreDataSocial.AdVideoCheckpointProb);
                            break;
                        }

                    case "sync_enabled_android":
                        {
                            // Here the default is 1, so a parameter without a "value" sub-key
                            // enables the feature; only an explicit value other than 1 disables
                            // it. The tournament switch below works the same way.
                            SyncManager.IsSyncEnabled = param.GetIntValue("value", 1) == 1;
                            break;
                        }

                    case "tournament_enable_android":
                        {
							GameModeTournament.IsEnable = param.GetIntValue("value", 1) == 1;
                            break;
                        }

                    case "ad_offer_when":
                        {
                            CoreDataSocial.AdOfferWhen = param.GetIntValue("value", CoreDataSocial.AdOfferWhen);
                            break;
                        }

                    case "garage_slot1_price":
                        {
                             // The three garage slot prices are separate static fields on
                             // GarageController, each defaulting to its current value.
                             RC.UI.GarageController.GarageSlot1Price = param.GetIntValue("value", RC.UI.GarageController.GarageSlot1Price);
                             break;
                        }

                    case "garage_slot2_price":
                        {
                            RC.UI.GarageController.GarageSlot2Price = param.GetIntValue("value", RC.UI.GarageController.GarageSlot2Price);
                            break;
                        }

                    case "garage_slot3_price":
                        {
                            RC.UI.GarageController.GarageSlot3Price = param.GetIntValue("value", RC.UI.GarageController.GarageSlot3Price);
                            break;
                        }

                    case "iap_carbonpack_options":
                        {
                            CoreDataShop.IapCarbonpackOptions = param.GetIntValue("value", CoreDataShop.IapCarbonpackOptions);
                            break;
                        }

                    
                    case "sector1":
                        {
                            // Each sector key passes its fixed index together with a "value"
                            // integer and a "prob" float to Sectors.LoadConfigParam. Neither read
                            // has a default, so how a missing sub-key behaves depends on
                            // ConfigParametr.
                            Sectors.LoadConfigParam(1, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector2":
                        {
                            Sectors.LoadConfigParam(2, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector3":
                        {
                            Sectors.LoadConfigParam(3, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector4":
                        {
                            Sectors.LoadConfigParam(4, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector5":
                        {
                            Sectors.LoadConfigParam(5, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector6":
                        {
                            Sectors.LoadConfigParam(6, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector7":
                        {
                            Sectors.LoadConfigParam(7, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector8":
                        {
                            Sectors.LoadConfigParam(8, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector9":
                        {
                            Sectors.LoadConfigParam(9, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector10":
                        {
                            Sectors.LoadConfigParam(10, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector11":
                        {
                            Sectors.LoadConfigParam(11, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector12":
                        {
                            Sectors.LoadConfigParam(12, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector13":
                        {
                            Sectors.LoadConfigParam(13, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector14":
                        {
                            Sectors.LoadConfigParam(14, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector15":
                        {
                            Sectors.LoadConfigParam(15, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "sector16":
                        {
                            Sectors.LoadConfigParam(16, param.GetIntValue("value"), param.GetFloatValue("prob"));
                            break;
                        }

                    case "game_roulette_max_free_spins":
                        {
                            // The fallback is the literal 3 rather than the current setting, so a
                            // missing value resets the spin limit to 3.
                            MiniGames.MaxCountOfSpins = param.GetIntValue("value", 3);
                            break;
                        }

                    case "roulette_hours":
                        {
                            // The string value holds '|'-separated hours that replace the spin
                            // time list; see setRouletteTimeIntervalValue.
                            setRouletteTimeIntervalValue(param);
                            break;
                        }


                    case "challenge_tier1":
                        {
                            // The fallback comes from ChallengeData.GetDefaultRewadOfTier rather
                            // than from the current reward, so a missing value restores the
                            // built-in reward for that tier. The tier numbers from 1 to 14 are
                            // passed as they are.
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(1, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(1)));
                            break;
                        }

                    case "challenge_tier2":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(2, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(2)));
                            break;
                        }

                    case "challenge_tier3":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(3, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(3)));
                            break;
                        }

                    case "challenge_tier4":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(4, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(4)));
                            break;
                        }

                    case "challenge_tier5":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(5, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(5)));
                            break;
                        }

                    case "challenge_tier6":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(6, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(6)));
                            break;
                        }

                    case "challenge_tier7":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(7, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(7)));
                            break;
                        }

                    case "challenge_tier8":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(8, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(8)));
                            break;
                        }

                    case "challenge_tier9":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(9, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(9)));
                            break;
                        }

                    case "challenge_tier10":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(10, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(10)));
                            break;
                        }

                    case "challenge_tier11":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(11, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(11)));
                            break;
                        }

                    case "challenge_tier12":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(12, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(12)));
                            break;
                        }

                    case "challenge_tier13":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(13, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(13)));
                            break;
                        }

                    case "challenge_tier14":
                        {
                            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(14, param.GetIntValue("value", ChallengeData.GetDefaultRewadOfTier(14)));
                            break;
                        }

                    case "dc_maxlives":
                        {
                            // The attempt limit also falls back to the literal 3 when no value is
                            // given.
                            CoreData.GameModes.Moon.Data.MaxAttempts = param.GetIntValue("value", 3);
                            break;
                        }

                    case "dc_life_spawntime_seconds":
                        {
                            // The life respawn time is a float in seconds, kept in TimerPresets,
                            // with the current value as the fallback.
                            TimerPresets.Life_spawntime = param.GetFloatValue("value", TimerPresets.Life_spawntime);
                            break;
                        }

                    case "dc_life_price":
                        {
                            ChallengeData.LIFE_PRICE = param.GetIntValue("value", ChallengeData.LIFE_PRICE);
                            break;
                        }

                    case "dc_life_priceadd":
                        {
                            ChallengeData.LIFE_PRICEADD = param.GetIntValue("value", ChallengeData.LIFE_PRICEADD);
                            break;
                        }

                    // The "doc" case must stay in the switch; without it, the default branch would
                    // throw and log a warning for the timestamp entry.
                    case "doc":
                        {
                            // Если дошли до этого места, то ничего не делаем, т.к. дата загрузки сервера была
                            // посчитана, когда конфиги парсились первый раз.
                            break;
                        }

                    default:
                        {
                            // An unrecognised key throws on purpose, so the catch below logs which
                            // parameter was ignored. Adding a server key without a matching case
                            // only produces that warning.
                            throw new Exception("Parametr key not found in the handler list");
                        }
                }
            }
			catch(Exception ex)
			{
				// Failures from the setters land here too, such as a missing dictionary entry, a
				// gap in the uN numbering or a bad roulette hour. The parameter is skipped and the
				// loop goes on.
				Debug.LogWarning("RC CoreDataLoader: problem of parsing param : "+param+"; "+ex.Message);
			}
            
        }
        // True means the list was walked after passing the freshness check. It does not mean that
        // every parameter was applied.
        configWasApply = true;
        Debug.Log("CoreDataConfigLoader: LoadConfigParam complete.");
        return configWasApply;
    }

    /// <summary>
    /// Public trigger for a config refresh. It refuses to run during the gameplay states listed and
    /// for an analytics session it has already handled. In both refusal cases it sets
    /// ConfigWasLoaded to true, so waiting code continues with the values already in place.
    /// Otherwise it starts a request only while ConfigWasLoaded is false.
    /// </summary>
    public static void LoadParametrs()
    {
        Debug.Log("Start LoadParametrs");
        // These states cover driving, pausing, restarting, building the car and starting a run.
        // Changing prices or physics values mid-run is avoided by returning before any request is
        // made.
        if (CoreData.gameState == CoreData.GameState.criticalAltitude ||
            CoreData.gameState == CoreData.GameState.finish ||
            CoreData.gameState == CoreData.GameState.fuelEmpty ||
            CoreData.gameState == CoreData.GameState.gameRuning ||
            CoreData.gameState == CoreData.GameState.pause ||
            CoreData.gameState == CoreData.GameState.pilotDown ||
            CoreData.gameState == CoreData.GameState.restart ||
            CoreData.gameState == CoreData.GameState.restartFromCheckpoint ||
            CoreData.gameState == CoreData.GameState.returnToGame ||
            CoreData.gameState == CoreData.GameState.timeIsOwer ||
            CoreData.gameState == CoreData.GameState.carBuild ||
            CoreData.gameState == CoreData.GameState.startGame)
        {
            Debug.Log("profileCheck CoreData.gameState:" + CoreData.gameState + " not loading new param!");
            ConfigWasLoaded = true;
            return;
        }
        // Without a stored session count the check is skipped and loading may go ahead. With one,
        // a single attempt is allowed per distinct count within this process.
        if (PlayerPrefs.HasKey("Analytics.sessionCount"))
        {
            if (currentSessionCounter == PlayerPrefs.GetInt("Analytics.sessionCount", 1))
            {
                Debug.Log("CoreDataConfigManager.LoadParametrs not load currentSessionCounter equals oldSession: " + currentSessionCounter);
                ConfigWasLoaded = true;
                return;
            }
            else
            {
                // The counter is updated before the request is made, so a later call with the same
                // session count returns early, whatever the outcome of this attempt.
                currentSessionCounter = PlayerPrefs.GetInt("Analytics.sessionCount", 1);
            }
        }
        
        // While ConfigWasLoaded is true, a new session count alone does not trigger a download.
        if (!ConfigWasLoaded)
        {
            LoadingConfigWasStarted();
            loadParametrs();
        }
        else
        {
            Debug.Log("Config already loaded");
        }
    }

    /// <summary>
    /// Creates the POST request and attaches both response handlers. Which handler runs, and when,
    /// is decided by WWWPost.
    /// </summary>
    private static void loadParametrs()
    {
        Debug.Log("Start loading config from server: " + DEFAULT_CONFIG_LINK);
        WWWPost post = WWWManager.Instance.NewPOSTRequest(CoreDataConfigManager.DEFAULT_CONFIG_LINK);
        // Both handlers are attached, and each one detaches both. Whichever fires first leaves the
        // request with no handler from this class.
        post.WWWResponse += wwwResponseCallback;
        post.WWWResponseWithError += wwwResponseErrorCallback;
    }

    private static void wwwResponseCallback(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
        // Detaching both handlers first stops a second callback on the same request from applying
        // the config or raising the completion event twice.
        post.WWWResponse -= wwwResponseCallback;
        post.WWWResponseWithError -= wwwResponseErrorCallback;
        Debug.Log("Config server callback");
        bool configWasApply = false;
        // Null and empty error strings both count as success.
        if (String.IsNullOrEmpty(www.error))
        {
            // The response bytes are decrypted with DEFAULT_XOR_KEY into the text that
            // ConfigParser splits into parameters. A key mismatch yields text that the parser
            // cannot turn into the expected keys.
            string configString = CryptUtils.DecryptString(www.bytes, CoreDataConfigManager.DEFAULT_XOR_KEY);
            List<ConfigParametr> result = ConfigParser.ParseStringToParametrs(configString);
            configWasApply = LoadConfigParam(result);
            // The flag is set even when LoadConfigParam returned false for a stale "doc", because
            // the download itself completed.
            ConfigWasLoaded = true;
            LoadingConfigWasComplete(configWasApply);
            Debug.Log("ConfigWasApply: "+configWasApply);
            // Registers a non-repeating 120-second alarm named "CanLoadedNewConfig" with
            // GlobalTimeCounter. Whatever reacts to that alarm name lies outside this class.
            GlobalTimeCounter.AddNewAlarm("CanLoadedNewConfig", 120f, false);
        }
        else
        {
            // On a reported error, ConfigWasLoaded is cleared and listeners get false; no
            // parameter is touched.
            ConfigWasLoaded = false;
            LoadingConfigWasComplete(configWasApply);
            Debug.LogError("Loader: Error when downloading config " + www.error);
        }
    }

    /// <summary>
    /// Error path reported by WWWPost. It detaches both handlers, clears ConfigWasLoaded and raises
    /// the completion event with false, without reading the body.
    /// </summary>
    private static void wwwResponseErrorCallback(WWWPost post, WWW www, Dictionary<string, string> specialData)
    {
        post.WWWResponse -= wwwResponseCallback;
        post.WWWResponseWithError -= wwwResponseErrorCallback;
        ConfigWasLoaded = false;
        LoadingConfigWasComplete(false);
        Debug.LogError("wwwResponseErrorCallback: Error when downloading config; " + www.error);
    }

    /// <summary>
    /// Persists every received parameter as two parallel string arrays: keys, and each parameter's
    /// ParametrsToString text, at matching indexes. The whole stored set is replaced on each call,
    /// and duplicate keys are kept as separate entries.
    /// </summary>
    public static void SaveTorralioParam(List<ConfigParametr> gameParam)
    {
        List<string> keys = new List<string>();
        List<string> values = new List<string>();
        foreach (ConfigParametr param in gameParam)
        {
            keys.Add(param.Key);
            values.Add(param.ParametrsToString());
        }
        // PlayerPrefsX stores string arrays under these two keys. Whatever reads them back must
        // pair them by index, because nothing else links a key to its value.
        PlayerPrefsX.SetStringArray("fuseParamKey",keys.ToArray());
        PlayerPrefsX.SetStringArray("fuseParamValue",values.ToArray());
        // Marker flag set to 1 once the arrays are written, so readers can tell whether a saved
        // set exists.
        PlayerPrefs.SetInt("torralioParam",1);
        Debug.Log("ConfigParser: SaveTorralioParam complete.");
    }

    /// <summary>
    /// Parses a '|'-separated list of hours into the times used for roulette spins. For example,
    /// "9|15|21" yields 09:00, 15:00 and 21:00 on a fixed day, so only the hour of each entry
    /// carries meaning.
    /// </summary>
    private static void setRouletteTimeIntervalValue(ConfigParametr param)
    {
        // An empty or missing value returns before the list is cleared, so the existing spin times
        // are kept.
        string value = param.GetStringValue("value", string.Empty);
        if (value.Equals(string.Empty))
        {
            return;
        }

        string[] hours = value.Split('|');
        if (hours.Length <= 0)
        {
            return;
        }

        // The old times are cleared before parsing. If a later entry throws, the list keeps only
        // the times added before that entry.
        TimerPresets.SpinsTimes.Clear();
        for (int i = 0; i < hours.Length; i++)
        {
            int n;
            DateTime date = new DateTime(0);
            if (int.TryParse(hours[i], out n))
            {
                // The year, month and day are fixed, so only the hour is taken from the config. An
                // hour outside 0 to 23 makes the DateTime constructor throw, and the caller's
                // catch logs it.
                date = new DateTime(2000, 1, 1, n, 0, 0);
            }

            // DateTime(0) marks an entry that is not a number, and such entries are skipped. Hour
            // 0 still produces a valid midnight time, because the year 2000 date never equals
            // DateTime(0).
            if (date != new DateTime(0))
            {
                TimerPresets.SpinsTimes.Add(date);
            }
        }
    }
    /// <summary>
    /// Creates a default LevelProp for a level that is not yet configured, then overwrites only the
    /// fields whose sub-keys are present: price, gravity, pos, award1 and awardN. Each missing
    /// sub-key keeps the current field value.
    /// </summary>
    private static void setConfigForLevel(Level.LevelName levelName, ConfigParametr param)
    {
        if (!CoreDataShop.LevelsConfig.ContainsKey(levelName))
        {
            CoreDataShop.LevelsConfig.Add(levelName, new LevelProp());
        }
        LevelProp levelProp = CoreDataShop.LevelsConfig[levelName];
        levelProp.Cost = param.GetIntValue("price", levelProp.Cost);
        levelProp.GravityForce = param.GetFloatValue("gravity", levelProp.GravityForce);
        levelProp.LevelPositionInMenu = param.GetIntValue("pos", levelProp.LevelPositionInMenu);
        levelProp.AwardForFirstComplete = param.GetIntValue("award1", levelProp.AwardForFirstComplete);
        levelProp.AwardForComplete = param.GetIntValue("awardN", levelProp.AwardForComplete);
        // The edited value is stored back into the dictionary, so the changes take effect whether
        // LevelProp is a class or a struct.
        CoreDataShop.LevelsConfig[levelName] = levelProp;
    }

    /// <summary>
    /// Builds a price list from sub-keys of the form u1, u2 and so on. The list length is the
    /// number of such keys, and each price goes at index N-1. For example, u1=100, u2=250, u3=600
    /// gives [100, 250, 600], whatever order the keys arrive in.
    /// </summary>
    private static List<int> getPricesList(ConfigParametr param)
    {
        List<string> subParams = param.GetAllSubKeys();
        int maxCountOfUpgrades = 0;

        // The first pass only counts keys that start with 'u' and end in a number, so the list can
        // be sized before any index is written.
        foreach (string subParam in subParams)
        {
            int lvl = 0;
            if (subParam.StartsWith("u"))
            {
                if (int.TryParse(subParam.Substring(1), out lvl))
                {
                    maxCountOfUpgrades++;
                }
            }
        }

        // The list is filled with zeros so that prices[lvl - 1] can be assigned directly, in any
        // key order.
        List<int> prices = new List<int>(maxCountOfUpgrades);
        prices.AddRange(Enumerable.Repeat(0,maxCountOfUpgrades));

        foreach (string subParam in subParams)
        {
            // "upgrade_coef" starts with 'u' but is not a level key; it is skipped here, and
            // TryParse would also reject its suffix.
            if ("upgrade_coef".Equals(subParam))
            {
                continue;
            }
            int lvl = 0;
            if (subParam.StartsWith("u"))
            {
                if (int.TryParse(subParam.Substring(1), out lvl))
                {
                    // The numbering must run from 1 up to the count without gaps. With keys u1, u2
                    // and u5 the list has three slots, so u5 indexes 4 and throws, and the catch
                    // in LoadConfigParam logs it.
                    prices[lvl - 1] = param.GetPriceValue(subParam);
                }
            }
        }

        return prices;
    }

    /// <summary>
    /// Order matters: setPartPrices makes sure the part exists in AllParts, and
    /// setPartPropertiesInfo then writes through the dictionary indexer, which expects that entry
    /// to be present.
    /// </summary>
    private static void setPartInfo(CoreDataShop.PartType partType, ConfigParametr param)
    {
        setPartPrices(partType, param);
        setPartPropertiesInfo(partType,param);
    }

    /// <summary>
    /// Reads the upgrade coefficient, default 1, and the uN price list, then either creates a
    /// PartData priced in coins or updates the existing part.
    /// </summary>
    private static void setPartPrices(CoreDataShop.PartType partType, ConfigParametr param)
    {
        int upgradePriceCoef = param.GetIntValue("upgrade_coef", 1);
        List<int> prices = getPricesList(param);

        if (!CoreDataShop.AllParts.ContainsKey(partType))
        {
            // For a new part, the PartData constructor receives the prices and the coefficient, so
            // any derived fields for new parts are set there.
            CoreDataShop.AllParts.Add(partType, new PartData(partType, prices, upgradePriceCoef, RC.Currency.CurrencyType.COINS));
        }
        else
        {
            CoreDataShop.AllParts[partType].UpgradePriceCoeff = upgradePriceCoef;
            CoreDataShop.AllParts[partType].Prices = prices;
            // For an existing part, FirstNotNullPrice becomes the smallest positive price. For
            // example, [0, 50, 20] sorts to [0, 20, 50] and gives 20. If no price is positive,
            // FirstOrDefault gives 0.
            var sortedList = prices;
            sortedList.Sort();
            int firstElement = sortedList.FirstOrDefault(price => {return price > 0;});
            CoreDataShop.AllParts[partType].FirstNotNullPrice = firstElement;
        }
    }

    private static void setPartAnnotation(CoreDataShop.PartType partType, ConfigParametr param)
    {
        PartData p = new PartData();
        if (CoreDataShop.AllParts.ContainsKey(partType))
        {
            p = CoreDataShop.AllParts[partType];
        }
        p.LocalizationCodeName = param.GetStringValue("Name", p.LocalizationCodeName);
        p.LocalizationCodeAnnotation = param.GetStringValue("Short description", p.LocalizationCodeAnnotation);
        p.LocalizationCodeFullAnnotation = param.GetStringValue("Long description", p.LocalizationCodeFullAnnotation);
        CoreDataShop.AllParts[partType] = p;
    }

    private static  void setPartPropertiesInfo(CoreDataShop.PartType partType, ConfigParametr param)
    {
        // The property list starts from the part's existing entries, so only the properties named
        // in this parameter are added or changed and the others stay as they were.
        List<PartPropertyInfo> properties = new List<PartPropertyInfo>();
        if (CoreDataShop.AllParts.ContainsKey(partType))
        {
            properties = CoreDataShop.AllParts[partType].AllPartsPropertiesInfo;
        }

        // Each property is looked up by its sub-key name, spelled exactly as the server sends it,
        // including "Comsumption". Properties whose sub-key is absent are left untouched.
        properties = addProperty(properties, PartPropertyInfo.PartPropertyInfoType.Durability, "Durability", param);
        properties = addProperty(properties, PartPropertyInfo.PartPropertyInfoType.Mass, "Mass", param);
        properties = addProperty(properties, PartPropertyInfo.PartPropertyInfoType.Consumption, "Comsumption", param);
        properties = addProperty(properties, PartPropertyInfo.PartPropertyInfoType.Capacity, "Capacity", param);
        properties = addProperty(properties, PartPropertyInfo.PartPropertyInfoType.Power, "Power", param);

        // The final list is assigned back, because addProperty may return a different list
        // instance from the one passed in.
        CoreDataShop.AllParts[partType].AllPartsPropertiesInfo = properties;
    }
    /// <summary>
    /// Parses one property from its sub-key string and merges it through
    /// PartPropertyInfo.SetPropertyInfo. When the parameter lacks that sub-key, the incoming list
    /// is returned unchanged.
    /// </summary>
    private static List<PartPropertyInfo> addProperty(List<PartPropertyInfo> properties, PartPropertyInfo.PartPropertyInfoType propertyInfoType, string paramKey, ConfigParametr param)
    {
        if (param.HasSubKey(paramKey))
        {
            PartPropertyInfo info = PartPropertyInfo.ParseFromString(propertyInfoType, param.GetStringValue(paramKey, string.Empty));
            properties = PartPropertyInfo.SetPropertyInfo(properties, info);
        }
        return properties;
    }

    /// <summary>
    /// Sets the price of an equipment entry from the "price" sub-key, keeping the current price
    /// when it is absent. A missing entry at equipmentId throws from the indexer, and the caller
    /// logs it.
    /// </summary>
    private static void setEquipmentInfoPrice(int equipmentId, ConfigParametr param)
    {
        CoreDataShop.AllEquipComplect[equipmentId].Price = 
            param.GetPriceValue("price", CoreDataShop.AllEquipComplect[equipmentId].Price);
    }

    /// <summary>
    /// A cockpit is an equipment entry with one extra field: its price is set first through
    /// setEquipmentInfoPrice, and then MassLimit is read from "masslimit", keeping the current
    /// limit when that sub-key is absent.
    /// </summary>
    private static void setCockpitInfo(int equipmentId, ConfigParametr param)
    {
        setEquipmentInfoPrice(equipmentId,param);
        CoreDataShop.AllEquipComplect[equipmentId].MassLimit = 
            param.GetFloatValue("masslimit", CoreDataShop.AllEquipComplect[equipmentId].MassLimit);
    }
    
    /// <summary>
    /// Replaces the shared upgrade price table with the parsed uN list. GamePartData.MaxLvlUpdate
    /// is set to the list length, so five uN keys allow five upgrade levels.
    /// </summary>
    private static void setUpgradePrices(ConfigParametr param)
    {
        List<int> prices = getPricesList(param);
        RC.RoverPart.GamePartData.MaxLvlUpdate = prices.Count;
        CoreDataShop.UpgradePrices = prices;
    }
}
