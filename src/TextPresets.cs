/// <summary>
/// Central table of localization keys for the game's text. Almost every public static field holds a
/// key string, usually spelled the same as the field's own name, and that key is passed to
/// Language.Get to get the displayed text. A few groups are gathered into collections when the type
/// is initialized. PartPropertiesName maps each PartPropertyInfoType to its key, three hint lists
/// group end-of-level keys, and photoShareTexts stores text that is already translated. Get
/// forwards one key to Language.Get, and GetFormat translates several keys and inserts them into a
/// format string the caller supplies. Static field initializers run top to bottom, so each
/// collection must stay below the fields it reads.
/// </summary>
public static class TextPresets
{
	/// <summary>
	/// Marker string for a number slot. Nothing in this class replaces it, and it is not a
	/// {0}-style slot, so GetFormat leaves it untouched because string.Format reacts only to
	/// braces.
	/// </summary>
	public static readonly string NUM = "#n#";
	/// <summary>
	/// Text counterpart of NUM, likewise a literal marker that neither Get nor GetFormat inspects
	/// or substitutes.
	/// </summary>
	public static readonly string TEXT = "#txt#";
	/// <summary>
	/// TOKENS, COINS and SPIN each hold a single non-ASCII character rather than a lookup key, so
	/// passing one of them to Get would look that character up as a key. The source file must be
	/// saved in an encoding that keeps these characters intact, or the values would change without
	/// a compile error.
	/// </summary>
	public static readonly string TOKENS = "Œ";
	public static readonly string COINS = "‰";
	public static readonly string SPIN = "¾";
  
  //String constants
	public static readonly string BEST_FLIGHT_TIME_N_S = "BEST_FLIGHT_TIME_N_S";
	/// <summary>
	/// From here on, each field's value is the key handed to Language.Get. Renaming a field is
	/// harmless as long as its users are renamed too, but editing the string changes which entry
	/// Language.Get is asked for.
	/// </summary>
	public static readonly string PROGRESS_N_PERSENT = "PROGRESS_N_PERSENT";
	public static readonly string BEST_MILEAGE_N_M = "BEST_MILEAGE_N_M";
	public static readonly string REFUEL_THE_ROVER = "REFUEL_THE_ROVER";
	public static readonly string FLIGHT_TIME_N_S = "FLIGHT_TIME_N_S";
	public static readonly string LEVEL_COMPLETE = "LEVEL_COMPLETE";
	public static readonly string LVL_N_COMPLETE = "LVL_N_COMPLETE";
	public static readonly string GET_FREE_COINS = "GET_FREE_COINS";
	public static readonly string REWARD = "REWARD";
	public static readonly string FRONTFLIP_N_COINS = "FRONTFLIP_N_COINS";
	public static readonly string BACKFLIP_N_COINS = "BACKFLIP_N_COINS";
	/// <summary>
	/// This mixed-case key is a different field from the upper-case COINS above, which holds a
	/// symbol and not this key. C# names are case-sensitive, so the two are easy to swap by mistake
	/// when autocompleting.
	/// </summary>
	public static readonly string Coins = "Coins";
	public static readonly string BONUS = "BONUS";
	public static readonly string WATCH_VIDEO = "WATCH_VIDEO";
	public static readonly string UPDATING = "UPDATING";
	public static readonly string NEW_RECORD = "NEW_RECORD";
	public static readonly string MAX_LEVEL = "MAX_LEVEL";
	public static readonly string UPGRADE = "UPGRADE";
	public static readonly string MAX = "MAX";
	public static readonly string DAY_N = "DAY_N";
	public static readonly string CHALLENGE_N = "CHALLENGE_N";
	public static readonly string TIME_LEFT_N = "TIME_LEFT_N";
	public static readonly string TIME_N = "TIME_N";
	public static readonly string REACH_N = "REACH_N";
	public static readonly string COMPLETE_A_COURSE = "COMPLETE_A_COURSE";
	public static readonly string DAY_DDOT_N = "DAY_DDOT_N";
	public static readonly string LOCATION_DDOT_N = "LOCATION_DDOT_N";
	public static readonly string DISTANCE_DDOT_N = "DISTANCE_DDOT_N";
	public static readonly string BEST_AIR_TIME_DDOT_N = "BEST_AIR_TIME_DDOT_N";
	public static readonly string TASK_COMPLETED = "TASK_COMPLETED";
	public static readonly string COMPLETED = "COMPLETED";
	public static readonly string EQUIPPED = "EQUIPPED";
	public static readonly string SOLD_OUT = "SOLD_OUT";
	public static readonly string EQUIP = "EQUIP";
	public static readonly string GET = "GET";
	public static readonly string BUY = "BUY";
	/// <summary>
	/// EMPTY_PLANE_LABEL and EMPTY_ANNOTATION are ordinary non-empty keys, not empty strings; the
	/// word EMPTY is only part of the key text.
	/// </summary>
	public static readonly string EMPTY_PLANE_LABEL = "EMPTY_PLANE_LABEL";
	public static readonly string EMPTY_ANNOTATION = "EMPTY_ANNOTATION";

	//Dialogs
	public static readonly string YES = "YES";
	/// <summary>
	/// YES, NO, ON, OFF and OK are short keys that can be combined in one GetFormat call. For
	/// example, GetFormat("{0} / {1}", YES, NO) returns the YES text, a slash, then the NO text.
	/// </summary>
	public static readonly string NO = "NO";
	public static readonly string ON = "ON";
	public static readonly string OFF = "OFF";
	public static readonly string OK = "OK";
	public static readonly string QUIT_CONFIRM_MESSAGE = "QUIT_CONFIRM_MESSAGE";
    public static readonly string SYNCING = "SYNCING";
    public static readonly string PLEASE_WAIT = "PLEASE_WAIT";

	//Shop data
	public static readonly string FACEBOOK_LIKE = "FACEBOOK_LIKE";
	/// <summary>
	/// The coin pack descriptions are numbered 1 to 5 and the token pack uses 10 inside the key
	/// strings themselves. Nothing here builds these keys from a number, so each new pack needs its
	/// own field.
	/// </summary>
	public static readonly string COINS_FACEBOOK_LIKE_DESCRIPTION = "COINS_FACEBOOK_LIKE_DESCRIPTION";
	public static readonly string COINS_WATCH_VIDEO_AD_DESCRIPTION = "COINS_WATCH_VIDEO_AD_DESCRIPTION";
	public static readonly string COINS_PACK_1_DESCRIPTION = "COINS_PACK_1_DESCRIPTION";
    public static readonly string COINS_PACK_2_DESCRIPTION = "COINS_PACK_2_DESCRIPTION";
    public static readonly string COINS_PACK_3_DESCRIPTION = "COINS_PACK_3_DESCRIPTION";
    public static readonly string COINS_PACK_4_DESCRIPTION = "COINS_PACK_4_DESCRIPTION";
    public static readonly string COINS_PACK_5_DESCRIPTION = "COINS_PACK_5_DESCRIPTION";
	public static readonly string TOKENS_PACK_10_DESCRIPTION = "TOKENS_PACK_10_DESCRIPTION";
	public static readonly string TAPJOY_OFFER_BUTTON_TEXT = "TAPJOY_OFFER_BUTTON_TEXT";
	public static readonly string TAPJOY_OFFER_DESCRIPTION = "TAPJOY_OFFER_DESCRIPTION";
	public static readonly string TAPJOY_INFORMATION_MESSAGE = "TAPJOY_INFORMATION_MESSAGE";

	public static readonly string RESET_MESSAGE = "RESET_MESSAGE";
	
	/// <summary>
	/// ACHIEVEMENTS and LEADERBOARD have upper-case field names, but their stored keys are mixed
	/// case. The text that reaches Language.Get is the stored value, so search for that value when
	/// locating a translation.
	/// </summary>
	public static readonly string ACHIEVEMENTS = "Achievements";
	public static readonly string LEADERBOARD = "Leaderboard";
	
	public static readonly string Adfree_with_every_purchase = "Adfree_with_every_purchase";
	
	public static readonly string You_need_more_N_to_purchase_this = "You_need_more_N_to_purchase_this";
	public static readonly string Complete_a_course_in_N = "Complete_a_course_in_N";
	
	public static readonly string Supply_boxes_were_detected_while_ago = "Supply_boxes_were_detected_while_ago";
	public static readonly string Daily_rover_challenge_awaiting_you = "Daily_rover_challenge_awaiting_you";
	public static readonly string New_daily_challenge_available = "New_daily_challenge_available";
	public static readonly string You_use_wrong_parts = "You_use_wrong_parts";
	public static readonly string Need_attach_energy_module = "Need_attach_energy_module";
	public static readonly string Next_mission_coming_soon = "Next_mission_coming_soon";
	public static readonly string Next_challenge_in = "Next_challenge_in";
	
	public static readonly string New_lives_in = "New_lives_in";
	public static readonly string Additional_lost_christmas_gifts_appeared = "Additional_lost_christmas_gifts_appeared";
	public static readonly string All_daily_challenge_attempts_restored_Good_luck = "All_daily_challenge_attempts_restored_Good_luck";
	public static readonly string Free_roulette_spin_is_available = "Free_roulette_spin_is_available";
	public static readonly string Network_is_unavailable = "Network_is_unavailable";
	
	public static readonly string Waiting_for_server = "Waiting_for_server";
	
	public static readonly string We_appreciate_any_feedback_and_will_keep_updates_coming = "We_appreciate_any_feedback_and_will_keep_updates_coming";
	public static readonly string ROULETTE_ONE_MORE_TIME = "ROULETTE_ONE_MORE_TIME";
	public static readonly string Buy_spins = "Buy_spins";
	
	public static readonly string Thanks_would_you_mind_giving_us_feedback_on_what_you_dont_like_in_the_game = "Thanks_would_you_mind_giving_us_feedback_on_what_you_dont_like_in_the_game";
	public static readonly string Like_the_game = "Like_the_game";
	public static readonly string Please_give_easy_answer = "Please_give_easy_answer";
	public static readonly string Its_great = "Its_great";
	public static readonly string Needs_improvements = "Needs_improvements";
	public static readonly string Review = "Review";
	public static readonly string Do_you_mind_writing_review = "Do_you_mind_writing_review";
	/// <summary>
	/// There is one review prompt key per app store alongside the generic one. This class does not
	/// choose between them; that choice is made by whatever code reads these fields.
	/// </summary>
	public static readonly string Do_you_mind_writing_review_AppStore = "Do_you_mind_writing_review_AppStore";
	public static readonly string Do_you_mind_writing_review_GooglePlay = "Do_you_mind_writing_review_GooglePlay";
	public static readonly string I_dont_mind = "I_dont_mind";
	public static readonly string I_do = "I_do";
	public static readonly string Feedback = "Feedback";
	public static readonly string Do_you_mind_writing_a_short_feedback = "Do_you_mind_writing_a_short_feedback";
	
	public static readonly string Congratulations = "Congratulations";
	
	//Statistic
	public static readonly string Statistics_Game = "Statistics_Game";
	/// <summary>
	/// The Statistics_ keys sit in a flat list. Statistics_Game, Statistics_Total, Statistics_Rover
	/// and Statistics_Daily_challenges look like group labels, but nothing here marks or orders
	/// them as headings, so any grouping happens where they are read.
	/// </summary>
	public static readonly string Statistics_Total_gametime = "Statistics_Total_gametime";

	public static readonly string Statistics_Total = "Statistics_Total";
	public static readonly string Statistics_Races_started = "Statistics_Races_started";
	public static readonly string Statistics_Races_completed = "Statistics_Races_completed";
	public static readonly string Statistics_End_of_energy_fails = "Statistics_End_of_energy_fails";
	public static readonly string Statistics_Pilot_Down_fails = "Statistics_Pilot_Down_fails";
	public static readonly string Statistics_Rover_breakdown_fails = "Statistics_Rover_breakdown_fails";
	public static readonly string Statistics_Coins_collected = "Statistics_Coins_collected";
	public static readonly string Statistics_Energy_collected = "Statistics_Energy_collected";
	public static readonly string Statistics_Total_airtime = "Statistics_Total_airtime";
	public static readonly string Statistics_Total_distance = "Statistics_Total_distance";
	public static readonly string Statistics_SkullFrames_delivered = "Statistics_SkullFrames_delivered";
	public static readonly string Statistics_Rover = "Statistics_Rover";
	public static readonly string Statistics_Different_rovers_built = "Statistics_Different_rovers_built";
	public static readonly string Statistics_Parts_bought = "Statistics_Parts_bought";
	public static readonly string Statistics_Upgrades_done = "Statistics_Upgrades_done";
	public static readonly string Statistics_Clothes_obtained = "Statistics_Clothes_obtained";
	public static readonly string Statistics_Cockpits_obtained = "Statistics_Cockpits_obtained";
	public static readonly string Statistics_Daily_challenges = "Statistics_Daily_challenges";
	public static readonly string Statistics_Completed = "Statistics_Completed";
	public static readonly string Statistics_Fails = "Statistics_Fails";
	public static readonly string Statistics_The_hardest_challenge = "Statistics_The_hardest_challenge";
	
	//Notifications
	public static readonly string Plane_new_part_Level = "Plane_new_part_Level";
	public static readonly string Plane_new_part_Available = "Plane_new_part_Available";
	
	public static readonly string Starter_pack = "Starter_pack";
	public static readonly string Carbon_pack = "Carbon_pack";
	
	public static readonly string You_received = "You_received";
	public static readonly string You_can_share_the_coupon = "You_can_share_the_coupon";
	public static readonly string Spins = "Spins";
	public static readonly string No_thanks = "No_thanks";
	public static readonly string Share = "Share";
	/// <summary>
	/// The XXXX inside this key is part of the key string. Neither Get nor GetFormat replaces it,
	/// because GetFormat fills only brace-numbered slots in its format argument.
	/// </summary>
	public static readonly string I_got_XXXX_from_RoverCraft_coupon = "I_got_XXXX_from_RoverCraft_coupon";
	public static readonly string Already_used_this_coupon = "Already_used_this_coupon";
	public static readonly string Coupon_expired = "Coupon_expired";
	
	//SHOP
	public static readonly string Ads_will_be_removed = "Ads_will_be_removed";
	public static readonly string Stop_ads = "Stop_ads";
	public static readonly string Ads_are_completely_removed = "Ads_are_completely_removed";
	public static readonly string Watch_AD = "Watch_AD";
	public static readonly string GET_COINS = "GET_COINS";
	public static readonly string RESTORE_PURCHASES = "RESTORE_PURCHASES";
	public static readonly string TOUCH_TO_CONTINUE = "TOUCH_TO_CONTINUE";
	public static readonly string TOUCH_TO_SEE_RESULTS = "TOUCH_TO_SEE_RESULTS";
	
	//Multiplayer Lider Board
	public static readonly string LAST_WINNER = "LAST_WINNER";
	public static readonly string Event = "Event";
	public static readonly string GRAVITY = "GRAVITY";
	/// <summary>
	/// LOW, NORMAL, MODERATE and HIGH have bare field names, but their keys carry the GRAVITY_
	/// prefix matching the GRAVITY key above. Look up translations by the stored value, not by the
	/// field name.
	/// </summary>
	public static readonly string LOW = "GRAVITY_LOW";
	public static readonly string NORMAL = "GRAVITY_NORMAL";
	public static readonly string MODERATE = "GRAVITY_MODERATE";
	public static readonly string HIGH = "GRAVITY_HIGH";
	
	//Merged
	public static string Durability = "Durability";
	/// <summary>
	/// Durability through Power are declared without readonly, so they can be reassigned at run
	/// time. A reassignment reaches later direct reads of the field but not PartPropertiesName,
	/// whose entries copied the string references once during type initialization.
	/// </summary>
	public static string Mass = "Mass";
	public static string Consumption = "Consumption";
	public static string Capacity = "Capacity";
	/// <summary>
	/// PartPropertiesName reads these five fields in its initializer, and C# runs static
	/// initializers in textual order. If the fields were moved below the dictionary, each entry
	/// would be stored as null without any error, since Dictionary accepts null values. Looking up
	/// a type that is not one of these five keys through the indexer throws KeyNotFoundException;
	/// TryGetValue avoids that. The readonly modifier fixes only the reference, so the entries can
	/// still be changed.
	/// </summary>
	public static string Power = "Power";
	
	//Part Property Info
	public static readonly System.Collections.Generic.Dictionary<RC.DataItem.PartPropertyInfo.PartPropertyInfoType, string> PartPropertiesName = 
		new System.Collections.Generic.Dictionary<RC.DataItem.PartPropertyInfo.PartPropertyInfoType, string>
	{
		{RC.DataItem.PartPropertyInfo.PartPropertyInfoType.Durability, Durability},
		{RC.DataItem.PartPropertyInfo.PartPropertyInfoType.Mass, Mass},
		{RC.DataItem.PartPropertyInfo.PartPropertyInfoType.Consumption, Consumption},
		{RC.DataItem.PartPropertyInfo.PartPropertyInfoType.Capacity, Capacity},
		{RC.DataItem.PartPropertyInfo.PartPropertyInfoType.Power, Power}
	};
    
	// Hints   
	// EndLevel_Fuel
	public static readonly string Keep_an_eye = "Keep_an_eye";
	public static readonly string Upgrade_batteries = "Upgrade_batteries";
	public static readonly string More_wheels = "More_wheels";
	public static readonly string Do_not_miss_energy = "Do_not_miss_energy";
	
	/// <summary>
	/// HintForEndLevel_Fuel holds keys, not translated text, so a reader still has to call Get on
	/// the chosen entry. The list is one shared static instance, and readonly does not stop Add or
	/// Remove from changing it for every reader. Valid indices are 0 to Count - 1; index 4 throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static readonly System.Collections.Generic.List<string> HintForEndLevel_Fuel = new System.Collections.Generic.List<string>(){
		Keep_an_eye,
		Upgrade_batteries,
		More_wheels,
		Do_not_miss_energy
	};

	//________EndLevel_Pilotdown
	public static readonly string Do_not_ride = "Do_not_ride";
	public static readonly string Gyroscope_can_help = "Gyroscope_can_help";
	public static readonly string Slow_down = "Slow_down";
	
	/// <summary>
	/// The pilot-down hints are three keys at indices 0 to 2. Like the fuel list, this list is
	/// built from fields declared just above, and moving those fields below it would put nulls in
	/// the list.
	/// </summary>
	public static readonly System.Collections.Generic.List<string> HintForEndLevel_Pilotdown = new System.Collections.Generic.List<string>(){
		Do_not_ride,
		Gyroscope_can_help,
		Slow_down
	};

	//_EndLevel_DailyChallenge
	public static readonly string Better_luck = "Better_luck";
	public static readonly string Just_one_more_try = "Just_one_more_try";
	public static readonly string You_are_doing_great = "You_are_doing_great";
	public static readonly string Daily_challenge = "Daily_challenge";
	public static readonly string Complete_daily_challenge_and_get_rewards = "Complete_daily_challenge_and_get_rewards";
	
	/// <summary>
	/// Only three of the five keys declared above go into this list. Daily_challenge and
	/// Complete_daily_challenge_and_get_rewards are left out, so picking an entry from this list
	/// never yields either of them.
	/// </summary>
	public static readonly System.Collections.Generic.List<string> HintForEndLevel_DailyChallenge = new System.Collections.Generic.List<string>(){
		Better_luck,
		Just_one_more_try,
		You_are_doing_great
	};
		
	/// <summary>
	/// These three share-text keys are declared without readonly. photoShareTexts below translates
	/// them once at type initialization, so reassigning one of them later does not change the share
	/// texts.
	/// </summary>
	public static string Yeah_Ive_driven = "Yeah_Ive_driven";
	public static string Look_My_rover_reached = "Look_My_rover_reached";
	public static string Rovercraft_My_ride_for = "Rovercraft_My_ride_for";

	/// <summary>
	/// Unlike the hint lists, this list stores translated text: each entry is the result of Get at
	/// type initialization. The entries keep whatever language was active then and do not follow a
	/// later language switch. Passing an entry to Get again would use translated text as a key.
	/// Because Language.Get runs inside a static initializer, an exception from it surfaces as a
	/// TypeInitializationException the first time the class is used.
	/// </summary>
	public static readonly System.Collections.Generic.List<string> photoShareTexts = new System.Collections.Generic.List<string>(){
		Get(Yeah_Ive_driven),
		Get(Look_My_rover_reached),
		Get(Rovercraft_My_ride_for)
	};

	// Tool tips
	public static readonly string BEST = "BEST";
	/// <summary>
	/// The tool tip keys share the TOOLTIP_ prefix, but BEST just above them does not, so filtering
	/// fields by that prefix would leave BEST out.
	/// </summary>
	public static readonly string TOOLTIP_REPLAY_RECORDING = "TOOLTIP_REPLAY_RECORDING";
	public static readonly string TOOLTIP_MUSIC = "TOOLTIP_MUSIC";
	public static readonly string TOOLTIP_EFFECT = "TOOLTIP_EFFECT";
	public static readonly string TOOLTIP_SYNCHRONIZE = "TOOLTIP_SYNCHRONIZE";
	public static readonly string TOOLTIP_HELP = "TOOLTIP_HELP";
	public static readonly string TOOLTIP_STATISTICS = "TOOLTIP_STATISTICS";
	public static readonly string TOOLTIP_FORUMS = "TOOLTIP_FORUMS";
	
	//___Splas_Pause_OurGames
	public static readonly string SPLASH_PAUSE_OUR_GAMES = "SPLASH_PAUSE_OUR_GAMES";

	//___PromoterEvent
	public static readonly string EVENT_DOUBLE_COINS_ADS = "EVENT_DOUBLE_COINS_ADS";
	/// <summary>
	/// Swapping the EVENT_ prefix for NOTIFICATION_ does not always give a key declared below. For
	/// example, EVENT_DISCOUNT25_FRAME becomes NOTIFICATION_DISCOUNT25_FRAME, while the declared
	/// key is NOTIFICATION_DISCOUNT25_FRAMES, so the two key sets cannot be derived from each
	/// other.
	/// </summary>
	public static readonly string EVENT_DISCOUNT25_LEVELS = "EVENT_DISCOUNT25_LEVELS";
	public static readonly string EVENT_DOUBLE_SKULLFRAME_BONUS = "EVENT_DOUBLE_SKULLFRAME_BONUS";
	public static readonly string EVENT_DISCOUNT25_WHEELS = "EVENT_DISCOUNT25_WHEELS";
	public static readonly string EVENT_DOUBLE_ROULETTE = "EVENT_DOUBLE_ROULETTE";
	public static readonly string EVENT_DISCOUNT25_CLOTH = "EVENT_DISCOUNT25_CLOTH";
	public static readonly string EVENT_DISCOUNT25_FRAME = "EVENT_DISCOUNT25_FRAME";
	public static readonly string EVENT_DOUBLE_CHALLENGE_BONUS = "EVENT_DOUBLE_CHALLENGE_BONUS";
	public static readonly string EVENT_DISCOUNT25_UTILITY_PARTS = "EVENT_DISCOUNT25_UTILITY_PARTS";
	public static readonly string EVENT_DOUBLE_COINS_ON_LEVEL = "EVENT_DOUBLE_COINS_ON_LEVEL";
	public static readonly string EVENT_DISCOUNT25_COCKPITS = "EVENT_DISCOUNT25_COCKPITS";
	public static readonly string EVENT_DISCOUNT25_PART_UPGRADES = "EVENT_DISCOUNT25_PART_UPGRADES";
	public static readonly string EVENT_DOUBLE_DAILY = "EVENT_DOUBLE_DAILY";
	public static readonly string EVENT_NO_DESCRIPTION = "EVENT_NO_DESCRIPTION";
        
	// Notification
	public static readonly string NOTIFICATION_DOUBLE_COINS_FROM_ADS = "NOTIFICATION_DOUBLE_COINS_FROM_ADS";
	/// <summary>
	/// Five themes come as three keys each: a base key, a DONT_MISS_ key and a LAST_DAY_ key (coins
	/// from ads, skull frame bonus, roulette spins, double daily and double coins on level). The
	/// seven DISCOUNT25 notification keys stand alone, making 22 keys in this group.
	/// </summary>
	public static readonly string NOTIFICATION_DONT_MISS_COINS = "NOTIFICATION_DONT_MISS_COINS";
	public static readonly string NOTIFICATION_LAST_DAY_COINS = "NOTIFICATION_LAST_DAY_COINS";
	public static readonly string NOTIFICATION_DISCOUNT25_LEVELS = "NOTIFICATION_DISCOUNT25_LEVELS";
	public static readonly string NOTIFICATION_DOUBLE_SKULL_FRAME_BONUS = "NOTIFICATION_DOUBLE_SKULL_FRAME_BONUS";
	public static readonly string NOTIFICATION_DONT_MISS_SKULL_BONUS = "NOTIFICATION_DONT_MISS_SKULL_BONUS";
	public static readonly string NOTIFICATION_LAST_DAY_SKULL_BONUS = "NOTIFICATION_LAST_DAY_SKULL_BONUS";
	public static readonly string NOTIFICATION_DISCOUNT25_WHEELS = "NOTIFICATION_DISCOUNT25_WHEELS";
	public static readonly string NOTIFICATION_FREE_ROULETE_SPINS = "NOTIFICATION_FREE_ROULETE_SPINS";
	public static readonly string NOTIFICATION_DONT_MISS_ROULETTE_SPINS = "NOTIFICATION_DONT_MISS_ROULETTE_SPINS";
	public static readonly string NOTIFICATION_LAST_DAY_ROULETTE_SPINS = "NOTIFICATION_LAST_DAY_ROULETTE_SPINS";
	public static readonly string NOTIFICATION_DISCOUNT25_CLOTH = "NOTIFICATION_DISCOUNT25_CLOTH";
	public static readonly string NOTIFICATION_DISCOUNT25_FRAMES = "NOTIFICATION_DISCOUNT25_FRAMES";
	public static readonly string NOTIFICATION_DOUBLE_DAILY_BONUS = "NOTIFICATION_DOUBLE_DAILY_BONUS";
	public static readonly string NOTIFICATION_DONT_MISS_DOUBLE_DAILY = "NOTIFICATION_DONT_MISS_DOUBLE_DAILY";
	public static readonly string NOTIFICATION_LAST_DAY_DOUBLE_DAILY = "NOTIFICATION_LAST_DAY_DOUBLE_DAILY";
	public static readonly string NOTIFICATION_DISCOUNT25_UTILITY_PARTS = "NOTIFICATION_DISCOUNT25_UTILITY_PARTS";
	public static readonly string NOTIFICATION_DOUBLE_COINS_LEVEL = "NOTIFICATION_DOUBLE_COINS_LEVEL";
	public static readonly string NOTIFICATION_DONT_MISS_DOUBLE_COINS_LEVEL = "NOTIFICATION_DONT_MISS_DOUBLE_COINS_LEVEL";
	public static readonly string NOTIFICATION_LAST_DAY_DOUBLE_COINS_LEVEL = "NOTIFICATION_LAST_DAY_DOUBLE_COINS_LEVEL";
	public static readonly string NOTIFICATION_DISCOUNT25_COCKPITS = "NOTIFICATION_DISCOUNT25_COCKPITS";
	public static readonly string NOTIFICATION_DISCOUNT25_UPGRADE = "NOTIFICATION_DISCOUNT25_UPGRADE";
	
	//—- Formater
	public static readonly string TEXT_FORMATTER_D = "TEXT_FORMATTER_D";
	/// <summary>
	/// There is one key per time unit letter, D, H, M and S. This class holds only the keys, and
	/// assembling the translated units into a duration is left to the code that reads them.
	/// </summary>
	public static readonly string TEXT_FORMATTER_H = "TEXT_FORMATTER_H";
	public static readonly string TEXT_FORMATTER_M = "TEXT_FORMATTER_M";
	public static readonly string TEXT_FORMATTER_S = "TEXT_FORMATTER_S";
	
	//—- Part names
	public static readonly string PART_Accumulator = "PART_Accumulator";
	/// <summary>
	/// Part keys come in three parallel groups, PART_, SHORT_DESCR_ and LONG_DESCR_, each with the
	/// same 30 suffixes in the same order, from Accumulator to Spoiler. Nothing here derives one
	/// group's key from another's, so a new part needs a field in all three groups.
	/// </summary>
	public static readonly string PART_Battery = "PART_Battery";
	public static readonly string PART_Corner = "PART_Corner";
	public static readonly string PART_Exhaust = "PART_Exhaust";
	public static readonly string PART_Frame = "PART_Frame";
	public static readonly string PART_Gyroscope = "PART_Gyroscope";
	public static readonly string PART_Hardy_frame = "PART_Hardy_frame";
	public static readonly string PART_Jet = "PART_Jet";
	public static readonly string PART_Skull_frame = "PART_Skull_frame";
	public static readonly string PART_Tri_frame = "PART_Tri_frame";
	public static readonly string PART_Turbine = "PART_Turbine";
	public static readonly string PART_Sticky_wheel = "PART_Sticky_wheel";
	public static readonly string PART_Roller = "PART_Roller";
	public static readonly string PART_Wheel = "PART_Wheel";
	public static readonly string PART_Sport_wheel = "PART_Sport_wheel";
	public static readonly string PART_Steel_wheel = "PART_Steel_wheel";
	public static readonly string PART_XY_Wheel = "PART_XY_Wheel";
	public static readonly string PART_XY_Battery = "PART_XY_Battery";
	public static readonly string PART_XY_Corner = "PART_XY_Corner";
	public static readonly string PART_XY_Frame = "PART_XY_Frame";
	public static readonly string PART_Ice_ride_wheel = "PART_Ice_ride_wheel";
	public static readonly string PART_Hohoho_frame = "PART_Hohoho_frame";
	public static readonly string PART_Lights_frame = "PART_Lights_frame";
	public static readonly string PART_Red_corner = "PART_Red_corner";
	public static readonly string PART_Carbon_Wheel = "PART_Carbon_Wheel";
	public static readonly string PART_Carbon_Battery = "PART_Carbon_Battery";
	public static readonly string PART_Carbon_Corner = "PART_Carbon_Corner";
	public static readonly string PART_Carbon_Frame = "PART_Carbon_Frame";
	public static readonly string PART_Generator = "PART_Generator";
	public static readonly string PART_Spoiler = "PART_Spoiler";

	//—- Part short description
	public static readonly string SHORT_DESCR_Accumulator = "SHORT_DESCR_Accumulator";
	public static readonly string SHORT_DESCR_Battery = "SHORT_DESCR_Battery";
	public static readonly string SHORT_DESCR_Corner = "SHORT_DESCR_Corner";
	public static readonly string SHORT_DESCR_Exhaust = "SHORT_DESCR_Exhaust";
	public static readonly string SHORT_DESCR_Frame = "SHORT_DESCR_Frame";
	public static readonly string SHORT_DESCR_Gyroscope = "SHORT_DESCR_Gyroscope";
	public static readonly string SHORT_DESCR_Hardy_frame = "SHORT_DESCR_Hardy_frame";
	public static readonly string SHORT_DESCR_Jet = "SHORT_DESCR_Jet";
	public static readonly string SHORT_DESCR_Skull_frame = "SHORT_DESCR_Skull_frame";
	public static readonly string SHORT_DESCR_Tri_frame = "SHORT_DESCR_Tri_frame";
	public static readonly string SHORT_DESCR_Turbine = "SHORT_DESCR_Turbine";
	public static readonly string SHORT_DESCR_Sticky_wheel = "SHORT_DESCR_Sticky_wheel";
	public static readonly string SHORT_DESCR_Roller = "SHORT_DESCR_Roller";
	public static readonly string SHORT_DESCR_Wheel = "SHORT_DESCR_Wheel";
	public static readonly string SHORT_DESCR_Sport_wheel = "SHORT_DESCR_Sport_wheel";
	public static readonly string SHORT_DESCR_Steel_wheel = "SHORT_DESCR_Steel_wheel";
	public static readonly string SHORT_DESCR_XY_Wheel = "SHORT_DESCR_XY_Wheel";
	public static readonly string SHORT_DESCR_XY_Battery = "SHORT_DESCR_XY_Battery";
	public static readonly string SHORT_DESCR_XY_Corner = "SHORT_DESCR_XY_Corner";
	public static readonly string SHORT_DESCR_XY_Frame = "SHORT_DESCR_XY_Frame";
	public static readonly string SHORT_DESCR_Ice_ride_wheel = "SHORT_DESCR_Ice_ride_wheel";
	public static readonly string SHORT_DESCR_Hohoho_frame = "SHORT_DESCR_Hohoho_frame";
	public static readonly string SHORT_DESCR_Lights_frame = "SHORT_DESCR_Lights_frame";
	public static readonly string SHORT_DESCR_Red_corner = "SHORT_DESCR_Red_corner";
	public static readonly string SHORT_DESCR_Carbon_Wheel = "SHORT_DESCR_Carbon_Wheel";
	public static readonly string SHORT_DESCR_Carbon_Battery = "SHORT_DESCR_Carbon_Battery";
	public static readonly string SHORT_DESCR_Carbon_Corner = "SHORT_DESCR_Carbon_Corner";
	public static readonly string SHORT_DESCR_Carbon_Frame = "SHORT_DESCR_Carbon_Frame";
	public static readonly string SHORT_DESCR_Generator = "SHORT_DESCR_Generator";
	public static readonly string SHORT_DESCR_Spoiler = "SHORT_DESCR_Spoiler";

	//—- Part long description
	public static readonly string LONG_DESCR_Accumulator = "LONG_DESCR_Accumulator";
	public static readonly string LONG_DESCR_Battery = "LONG_DESCR_Battery";
	public static readonly string LONG_DESCR_Corner = "LONG_DESCR_Corner";
	public static readonly string LONG_DESCR_Exhaust = "LONG_DESCR_Exhaust";
	public static readonly string LONG_DESCR_Frame = "LONG_DESCR_Frame";
	public static readonly string LONG_DESCR_Gyroscope = "LONG_DESCR_Gyroscope";
	public static readonly string LONG_DESCR_Hardy_frame = "LONG_DESCR_Hardy_frame";
	public static readonly string LONG_DESCR_Jet = "LONG_DESCR_Jet";
	public static readonly string LONG_DESCR_Skull_frame = "LONG_DESCR_Skull_frame";
	public static readonly string LONG_DESCR_Tri_frame = "LONG_DESCR_Tri_frame";
	public static readonly string LONG_DESCR_Turbine = "LONG_DESCR_Turbine";
	public static readonly string LONG_DESCR_Sticky_wheel = "LONG_DESCR_Sticky_wheel";
	public static readonly string LONG_DESCR_Roller = "LONG_DESCR_Roller";
	public static readonly string LONG_DESCR_Wheel = "LONG_DESCR_Wheel";
	public static readonly string LONG_DESCR_Sport_wheel = "LONG_DESCR_Sport_wheel";
	public static readonly string LONG_DESCR_Steel_wheel = "LONG_DESCR_Steel_wheel";
	public static readonly string LONG_DESCR_XY_Wheel = "LONG_DESCR_XY_Wheel";
	public static readonly string LONG_DESCR_XY_Battery = "LONG_DESCR_XY_Battery";
	public static readonly string LONG_DESCR_XY_Corner = "LONG_DESCR_XY_Corner";
	public static readonly string LONG_DESCR_XY_Frame = "LONG_DESCR_XY_Frame";
	public static readonly string LONG_DESCR_Ice_ride_wheel = "LONG_DESCR_Ice_ride_wheel";
	public static readonly string LONG_DESCR_Hohoho_frame = "LONG_DESCR_Hohoho_frame";
	public static readonly string LONG_DESCR_Lights_frame = "LONG_DESCR_Lights_frame";
	public static readonly string LONG_DESCR_Red_corner = "LONG_DESCR_Red_corner";
	public static readonly string LONG_DESCR_Carbon_Wheel = "LONG_DESCR_Carbon_Wheel";
	public static readonly string LONG_DESCR_Carbon_Battery = "LONG_DESCR_Carbon_Battery";
	public static readonly string LONG_DESCR_Carbon_Corner = "LONG_DESCR_Carbon_Corner";
	public static readonly string LONG_DESCR_Carbon_Frame = "LONG_DESCR_Carbon_Frame";
	public static readonly string LONG_DESCR_Generator = "LONG_DESCR_Generator";
	public static readonly string LONG_DESCR_Spoiler = "LONG_DESCR_Spoiler";

	//—- Cockpit name
	public static readonly string COCKPIT_NAME_Basic_cockpit = "COCKPIT_NAME_Basic_cockpit";
	public static readonly string COCKPIT_NAME_Hi_tech_cockpit = "COCKPIT_NAME_Hi_tech_cockpit";
	public static readonly string COCKPIT_NAME_Black_cockpit = "COCKPIT_NAME_Black_cockpit";
	public static readonly string COCKPIT_NAME_Santa_sleigh = "COCKPIT_NAME_Santa_sleigh";
	public static readonly string COCKPIT_NAME_Red_cockpit = "COCKPIT_NAME_Red_cockpit";
	public static readonly string COCKPIT_NAME_XY_cockpit = "COCKPIT_NAME_XY_cockpit";
	public static readonly string COCKPIT_NAME_Carbon_cockpit = "COCKPIT_NAME_Carbon_cockpit";

	//—- Cockpit description
	public static readonly string COCKPIT_DESCR_Hi_tech_cockpit = "COCKPIT_DESCR_Hi_tech_cockpit";
	/// <summary>
	/// There are seven cockpit name keys but only five description keys. Basic_cockpit and
	/// Red_cockpit have no COCKPIT_DESCR_ field, so a description for them cannot come from this
	/// class.
	/// </summary>
	public static readonly string COCKPIT_DESCR_Black_cockpit = "COCKPIT_DESCR_Black_cockpit";
	public static readonly string COCKPIT_DESCR_Santa_sleigh = "COCKPIT_DESCR_Santa_sleigh";
	public static readonly string COCKPIT_DESCR_XY_cockpit = "COCKPIT_DESCR_XY_cockpit";
	public static readonly string COCKPIT_DESCR_Carbon_cockpit = "COCKPIT_DESCR_Carbon_cockpit";
        
        //—- Clothes name
	public static readonly string EQUIPMENT_NAME_Cosmonaut_helmet = "EQUIPMENT_NAME_Cosmonaut_helmet";
	/// <summary>
	/// This group has 36 helmet keys against 20 torso and 20 leg keys. Skull, Biker, Robot and 13
	/// other suffixes appear only as helmets. Suffix casing varies (watery, franky, Deer, Elf), and
	/// the keys must be matched exactly as written.
	/// </summary>
	public static readonly string EQUIPMENT_NAME_Hi_tech_helmet = "EQUIPMENT_NAME_Hi_tech_helmet";
	public static readonly string EQUIPMENT_NAME_Astronaut_helmet = "EQUIPMENT_NAME_Astronaut_helmet";
	public static readonly string EQUIPMENT_NAME_Skull_helmet = "EQUIPMENT_NAME_Skull_helmet";
	public static readonly string EQUIPMENT_NAME_Biker_helmet = "EQUIPMENT_NAME_Biker_helmet";
	public static readonly string EQUIPMENT_NAME_Robot_helmet = "EQUIPMENT_NAME_Robot_helmet";
	public static readonly string EQUIPMENT_NAME_Pumpkin_helmet = "EQUIPMENT_NAME_Pumpkin_helmet";
	public static readonly string EQUIPMENT_NAME_Horned_helmet = "EQUIPMENT_NAME_Horned_helmet";
	public static readonly string EQUIPMENT_NAME_Santa_helmet = "EQUIPMENT_NAME_Santa_helmet";
	public static readonly string EQUIPMENT_NAME_Carbon_helmet = "EQUIPMENT_NAME_Carbon_helmet";
	public static readonly string EQUIPMENT_NAME_XY_helmet = "EQUIPMENT_NAME_XY_helmet";
	public static readonly string EQUIPMENT_NAME_SWAT_helmet = "EQUIPMENT_NAME_SWAT_helmet";
	public static readonly string EQUIPMENT_NAME_Airforce_helmet = "EQUIPMENT_NAME_Airforce_helmet";
	public static readonly string EQUIPMENT_NAME_Chilly_helmet = "EQUIPMENT_NAME_Chilly_helmet";
	public static readonly string EQUIPMENT_NAME_Cyber_helmet = "EQUIPMENT_NAME_Cyber_helmet";
	public static readonly string EQUIPMENT_NAME_PROT_helmet = "EQUIPMENT_NAME_PROT_helmet";
	public static readonly string EQUIPMENT_NAME_Shark_helmet = "EQUIPMENT_NAME_Shark_helmet";
	public static readonly string EQUIPMENT_NAME_Diver_helmet = "EQUIPMENT_NAME_Diver_helmet";
	public static readonly string EQUIPMENT_NAME_Dead_Ahead_helmet = "EQUIPMENT_NAME_Dead_Ahead_helmet";
	public static readonly string EQUIPMENT_NAME_UFO_helmet = "EQUIPMENT_NAME_UFO_helmet";
	public static readonly string EQUIPMENT_NAME_Monk_helmet = "EQUIPMENT_NAME_Monk_helmet";
	public static readonly string EQUIPMENT_NAME_Assassin_helmet = "EQUIPMENT_NAME_Assassin_helmet";
	public static readonly string EQUIPMENT_NAME_watery_helmet = "EQUIPMENT_NAME_watery_helmet";
	public static readonly string EQUIPMENT_NAME_franky_helmet = "EQUIPMENT_NAME_franky_helmet";
	public static readonly string EQUIPMENT_NAME_skelly_helmet = "EQUIPMENT_NAME_skelly_helmet";
	public static readonly string EQUIPMENT_NAME_witch_helmet = "EQUIPMENT_NAME_witch_helmet";
	public static readonly string EQUIPMENT_NAME_death_helmet = "EQUIPMENT_NAME_death_helmet";
	public static readonly string EQUIPMENT_NAME_devil_helmet = "EQUIPMENT_NAME_devil_helmet";
	public static readonly string EQUIPMENT_NAME_ghost_helmet = "EQUIPMENT_NAME_ghost_helmet";
	public static readonly string EQUIPMENT_NAME_mummy_helmet = "EQUIPMENT_NAME_mummy_helmet";
	public static readonly string EQUIPMENT_NAME_werwolf_helmet = "EQUIPMENT_NAME_werwolf_helmet";
	public static readonly string EQUIPMENT_NAME_zombie_helmet = "EQUIPMENT_NAME_zombie_helmet";
	public static readonly string EQUIPMENT_NAME_Deer_helmet = "EQUIPMENT_NAME_Deer_helmet";
	public static readonly string EQUIPMENT_NAME_Elf_helmet = "EQUIPMENT_NAME_Elf_helmet";
	public static readonly string EQUIPMENT_NAME_Krampus_helmet = "EQUIPMENT_NAME_Krampus_helmet";
	public static readonly string EQUIPMENT_NAME_Snowman_helmet = "EQUIPMENT_NAME_Snowman_helmet";

	
	/// <summary>
	/// The torso keys use the same 20 suffixes, in the same order, as the leg keys below; that
	/// correspondence is kept only by how the fields are written.
	/// </summary>
	public static readonly string EQUIPMENT_NAME_Hi_tech_torso = "EQUIPMENT_NAME_Hi_tech_torso";
	public static readonly string EQUIPMENT_NAME_Astronaut_torso = "EQUIPMENT_NAME_Astronaut_torso";
	public static readonly string EQUIPMENT_NAME_Cosmonaut_torso = "EQUIPMENT_NAME_Cosmonaut_torso";
	public static readonly string EQUIPMENT_NAME_Santa_torso = "EQUIPMENT_NAME_Santa_torso";
	public static readonly string EQUIPMENT_NAME_Carbon_torso = "EQUIPMENT_NAME_Carbon_torso";
	public static readonly string EQUIPMENT_NAME_XY_torso = "EQUIPMENT_NAME_XY_torso";
	public static readonly string EQUIPMENT_NAME_watery_torso = "EQUIPMENT_NAME_watery_torso";
	public static readonly string EQUIPMENT_NAME_franky_torso = "EQUIPMENT_NAME_franky_torso";
	public static readonly string EQUIPMENT_NAME_skelly_torso = "EQUIPMENT_NAME_skelly_torso";
	public static readonly string EQUIPMENT_NAME_witch_torso = "EQUIPMENT_NAME_witch_torso";
	public static readonly string EQUIPMENT_NAME_death_torso = "EQUIPMENT_NAME_death_torso";
	public static readonly string EQUIPMENT_NAME_devil_torso = "EQUIPMENT_NAME_devil_torso";
	public static readonly string EQUIPMENT_NAME_ghost_torso = "EQUIPMENT_NAME_ghost_torso";
	public static readonly string EQUIPMENT_NAME_mummy_torso = "EQUIPMENT_NAME_mummy_torso";
	public static readonly string EQUIPMENT_NAME_werwolf_torso = "EQUIPMENT_NAME_werwolf_torso";
	public static readonly string EQUIPMENT_NAME_zombie_torso = "EQUIPMENT_NAME_zombie_torso";
	public static readonly string EQUIPMENT_NAME_Deer_torso = "EQUIPMENT_NAME_Deer_torso";
	public static readonly string EQUIPMENT_NAME_Elf_torso = "EQUIPMENT_NAME_Elf_torso";
	public static readonly string EQUIPMENT_NAME_Krampus_torso = "EQUIPMENT_NAME_Krampus_torso";
	public static readonly string EQUIPMENT_NAME_Snowman_torso = "EQUIPMENT_NAME_Snowman_torso";

	public static readonly string EQUIPMENT_NAME_Hi_tech_legs = "EQUIPMENT_NAME_Hi_tech_legs";
	public static readonly string EQUIPMENT_NAME_Astronaut_legs = "EQUIPMENT_NAME_Astronaut_legs";
	public static readonly string EQUIPMENT_NAME_Cosmonaut_legs = "EQUIPMENT_NAME_Cosmonaut_legs";
	public static readonly string EQUIPMENT_NAME_Santa_legs = "EQUIPMENT_NAME_Santa_legs";
	public static readonly string EQUIPMENT_NAME_Carbon_legs = "EQUIPMENT_NAME_Carbon_legs";
	public static readonly string EQUIPMENT_NAME_XY_legs = "EQUIPMENT_NAME_XY_legs";
	public static readonly string EQUIPMENT_NAME_watery_legs = "EQUIPMENT_NAME_watery_legs";
	public static readonly string EQUIPMENT_NAME_franky_legs = "EQUIPMENT_NAME_franky_legs";
	public static readonly string EQUIPMENT_NAME_skelly_legs = "EQUIPMENT_NAME_skelly_legs";
	public static readonly string EQUIPMENT_NAME_witch_legs = "EQUIPMENT_NAME_witch_legs";
	public static readonly string EQUIPMENT_NAME_death_legs = "EQUIPMENT_NAME_death_legs";
	public static readonly string EQUIPMENT_NAME_devil_legs = "EQUIPMENT_NAME_devil_legs";
	public static readonly string EQUIPMENT_NAME_ghost_legs = "EQUIPMENT_NAME_ghost_legs";
	public static readonly string EQUIPMENT_NAME_mummy_legs = "EQUIPMENT_NAME_mummy_legs";
	public static readonly string EQUIPMENT_NAME_werwolf_legs = "EQUIPMENT_NAME_werwolf_legs";
	public static readonly string EQUIPMENT_NAME_zombie_legs = "EQUIPMENT_NAME_zombie_legs";
	public static readonly string EQUIPMENT_NAME_Deer_legs = "EQUIPMENT_NAME_Deer_legs";
	public static readonly string EQUIPMENT_NAME_Elf_legs = "EQUIPMENT_NAME_Elf_legs";
	public static readonly string EQUIPMENT_NAME_Krampus_legs = "EQUIPMENT_NAME_Krampus_legs";
	public static readonly string EQUIPMENT_NAME_Snowman_legs = "EQUIPMENT_NAME_Snowman_legs";

	//______Check Point _____
	public static readonly string CHECKPOINT_LABEL = "CHECKPOINT_LABEL";
	public static readonly string CHECKPOINT_DESCRIPTION = "CHECKPOINT_DESCRIPTION";


	//______Garage Slot _____
	public static readonly string GARAGE_SLOT_SAVE_HEADER = "GARAGE_SLOT_SAVE_HEADER";
	/// <summary>
	/// GARAGE_SLOT_LOAD_Message ends in mixed case while its neighbours are upper case. The stored
	/// key matches the field name, casing included.
	/// </summary>
	public static readonly string GARAGE_SLOT_SAVE_MESSAGE = "GARAGE_SLOT_SAVE_MESSAGE";
	public static readonly string GARAGE_SLOT_BUY_MESSAGE = "GARAGE_SLOT_BUY_MESSAGE";
	public static readonly string GARAGE_SLOT_LOAD_HEADER = "GARAGE_SLOT_LOAD_HEADER";
	public static readonly string GARAGE_SLOT_LOAD_Message = "GARAGE_SLOT_LOAD_Message";


	//______ Daily Challange _____
	public static readonly string Description_of_challenge = "Description_of_";
	
	/// <summary>
	/// These four keys match their field names. The Description_of_challenge field above them
	/// breaks that pattern: it stores only the text Description_of_, which is shorter than its name
	/// and ends in an underscore.
	/// </summary>
	public static readonly string Tournaments = "Tournaments";
	public static readonly string Challenges = "Challenges";
	public static readonly string Unlocked_on_rank = "Unlocked_on_rank";
	public static readonly string CompleteThePreviousTier = "CompleteThePreviousTier";
	
	//_________Daily Challange Info ______
	public static readonly string Each_completed_level_gives = "Each_completed_level_gives";
	/// <summary>
	/// The stored key reads Get_it_by_competing_game_tasks, which differs from the field name;
	/// Language.Get receives that stored text.
	/// </summary>
	public static readonly string Get_it_by_completing_ingame_tasks = "Get_it_by_competing_game_tasks";
	public static readonly string Progress = "Progress";
		
	//_________Daily Challange Tier ______
	public static readonly string Blocked = "Blocked";
	public static readonly string Claim = "Claim";
	public static readonly string Done = "Done";
	public static readonly string Tier = "Tier";
	public static readonly string Moons = "Moons";
	public static readonly string Comets = "Comets";
	public static readonly string Asteroids = "Asteroids";
    
	//__________Daily Challenge Title______
	public static readonly string Open = "Open";
	public static readonly string Play = "Play";
	public static readonly string EndIn = "EndIn";
	public static readonly string StartIn = "StartIn";

	//______ Splash Tournament _____
	public static readonly string SPLASH_TOURNAMENT_BEST_RESULT = "SPLASH_TOURNAMENT_BEST_RESULT";
	public static readonly string SPLASH_TOURNAMENT_YOUR_RESULT = "SPLASH_TOURNAMENT_YOUR_RESULT";
	public static readonly string SPLASH_TOURNAMENT_LANDSCAPE_CHANGE = "SPLASH_TOURNAMENT_LANDSCAPE_CHANGE";
	public static readonly string SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE = "SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE";
	public static readonly string SPLASH_TOURNAMENT_UNAVAILABLE = "SPLASH_TOURNAMENT_UNAVAILABLE";
	/// <summary>
	/// These two keys drop the SPLASH_TOURNAMENT_ prefix their field names carry and store
	/// need_login_ios and need_login_gplay. Having one key per store leaves the platform choice to
	/// the caller.
	/// </summary>
	public static readonly string SPLASH_TOURNAMENT_need_login_ios = "need_login_ios";
	public static readonly string SPLASH_TOURNAMENT_need_login_gplay = "need_login_gplay"; 

	//______ Halloween _____
	public static readonly string HALLOWEEN2016_COLLECT_MORE_CANDIES = "HALLOWEEN2016_COLLECT_MORE_CANDIES";
	public static readonly string HALLOWEEN2016_BEAT_THE_LEVEL = "HALLOWEEN2016_BEAT_THE_LEVEL";
	public static readonly string HALLOWEEN2016_YOU_NOW_HAVE_A_HALLOWEEN_ROVER = "HALLOWEEN2016_YOU_NOW_HAVE_A_HALLOWEEN_ROVER";
	public static readonly string HALLOWEEN2016_COLLECT_CANDY_AND_GET_NEW_PARTS = "HALLOWEEN2016_COLLECT_CANDY_AND_GET_NEW_PARTS";
	/// <summary>
	/// The stored key ends in an exclamation mark that a field name cannot contain, so the text
	/// sent to Language.Get is GOOD_JOB! including the mark.
	/// </summary>
	public static readonly string GOOD_JOB = "GOOD_JOB!";	
	public static readonly string HALLOWEEN2016_YOU_TOOK_SOME_PLACE = "HALLOWEEN2016_YOU_TOOK_SOME_PLACE";
	public static readonly string HALLOWEEN2016_HALLOWEEN_HAS_ENDED = "HALLOWEEN2016_HALLOWEEN_HAS_ENDED";

	//______ Christmas _____
	public static readonly string Christmas_Gifts = "XMAS_INFO1";	
	public static readonly string Collect_christmas_gifts = "XMAS_INFO2";
	public static readonly string Santa_flew_away = "XMAS_INFO3";
	public static readonly string Christmas_event_started = "XMAS_INFO4";
	
	
	/*---------------------------------------*/

    public static string Get(string key)
    {
        // The key is forwarded unchanged, and whatever Language.Get returns reaches the caller as
        // is, including its handling of unknown or null keys. photoShareTexts also calls this from
        // a field initializer, so Language.Get can run while this class is being initialized.
        return Language.Get(key);
    }
	
	/// <summary>
	/// GetFormat translates every key and fills the results into format by position: the first
	/// key's text replaces {0}, the second key's text replaces {1}, and so on. The format string
	/// itself is used as given, not translated, so wrap it in Get first if it is also a key. For
	/// example, GetFormat("{0}-{1}", ON, OFF) gives the ON text, a hyphen, then the OFF text.
	/// </summary>
	public static string GetFormat(string format, params string[] keys)
	{
		// The results go into a separate array, so a keys array the caller passed explicitly stays
		// unchanged. With the params form, a call with no keys passes an empty array and the loop
		// does nothing. Passing null explicitly for keys throws NullReferenceException at
		// keys.Length.
		string[] localizedKeys = new string[keys.Length];
		// The loop bound is localizedKeys.Length, which equals keys.Length by construction, so
		// every key is translated and no index runs past either array.
		for (int i = 0; i < localizedKeys.Length; i++)
		{
			// Each key is translated independently with one Language.Get call, in index order. A
			// duplicated key is simply translated twice and fills two separate slots.
			localizedKeys[i] = Language.Get(keys[i]);
		}
		
		// The cast passes the localized strings as the argument list itself, so {0} gets the first
		// string and {1} the second, instead of the array being one argument. string.Format throws
		// FormatException when format names a slot at or beyond the number of keys: "{0}-{1}" with
		// only YES fails on {1}. Extra keys that no slot uses are ignored.
		return string.Format(format, (object[])localizedKeys);
	}
}
