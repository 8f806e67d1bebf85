/*
 * Holds the game's shared static state: version constants, ad reward tuning, session and lifetime
 * counters, the current game state, mode and level, the rover construction grids, special-event
 * tracking and the spin count. Most counters keep an in-memory cache that their getters return.
 * Each assignment writes through to CoreDataSaver or PlayerPrefs, so values are saved when set,
 * not when read. The gameState setter filters transitions before raising GameStateChanged.
 * ActiveSpecialEvents is built lazily by FindSpecialEvent from NTP time and
 * CoreDataShop.SpecialEvents. The ad reward is derived from the current level's coin value and
 * doubled during a matching game event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using RC.Level;
using RC.Currency;
using RC.DataItem;
using Debug = UnityEngine.Debug;
using RC.UI;

namespace RC
{
	public class CoreData
	{

		public const string APP_VERSION = "1.22";
		public const int INT_APP_VERSION = 122;
		public const int ANDR_INT_APP_VERSION = 122000;
		public static string BAMBOO_BUILD_NUMBER = string.Empty;

		public static int RATE_ME_CLOSING_LIMIT = 3;
		
		public static int RATE_ME_COUNT = 8;
		public static int REFUEL_COEF = 30;
		public static int HELPSHIFT_INFO_COUNT = 10;

		public static int GAME_COINS_FOR_VIDEO_COEF = 50;
		public static int GAME_COINS_FOR_VIDEO_ROUNDER = 50;
		public static int GAME_COINS_FOR_VIDEO  = 100;
		public static int GAME_COINS_FOR_VIDEO_ADD = 25;
		public static int GAME_COINS_FOR_VIDEO_CAP = 300;
		public static int GAME_COINS_FOR_VIDEO_MIN = 100;

		/// <summary>
		/// Names in this list take precedence over the active list: EventActive is false for them,
		/// and FindSpecialEvent reports them as over before it looks at any dates.
		/// </summary>
		public static List<string> CompletedSpecialEvents = new List<string>();
		/// <summary>
		/// Null means the active list has not been built yet; the first read of ActiveSpecialEvents
		/// creates it and fills it.
		/// </summary>
		private static List<string> activeSpecialEventsCache = null;

		public static Dictionary<int, LevelData> AllLevel = new Dictionary<int,LevelData>();

		public static List<BaseLoot.LootType> AllLootType = new List<BaseLoot.LootType>()
			{
				BaseLoot.LootType.Battary,
				BaseLoot.LootType.DropBox,
				BaseLoot.LootType.Money01,
				BaseLoot.LootType.Money03,
				BaseLoot.LootType.Money05
			};

		/// <summary>
		/// Backing value for TodayAdViewsCount; only that setter changes it here.
		/// </summary>
		private static int todayAdViewsCount = 0;
        public static bool SomeSplashIsActive = false;
		
		public class MainData
		{
			public static string DeviceID = string.Empty;
			public static int CountOfRaceInCurrentSession = 0;

			private enum GUIControlType
			{
				hyro,
				all,
				button
			}
			private static GUIControlType ControlType;
			
			//get total time in game including current game session
			private static TimeSpan totalGameTime = new TimeSpan();
			
			/// <summary>
			/// The getter adds the seconds counted so far by the "GameStopwatch" stopwatch to the
			/// stored base. The setter registers that stopwatch through
			/// GlobalTimeCounter.AddStopwatch before it replaces the base.
			/// </summary>
			public static TimeSpan TotalGameTime
			{
				get
				{
					return totalGameTime + TimeSpan.FromSeconds(GlobalTimeCounter.GetTimeOfStopwatch(@"GameStopwatch"));
				}
				set
				{
					GlobalTimeCounter.AddStopwatch(@"GameStopwatch");
					totalGameTime = value;
				}
			}


			/// <summary>
			/// Holds one hash per distinct rover layout. Identical layouts give equal strings from
			/// GetConstructionZoneHash, so its Count is the number of different rovers built.
			/// </summary>
			public static List<string> constructedRoverHashes = new List<string>(); 
			public static int GetCountOfDifferentRovers
			{
				get
				{
					return constructedRoverHashes.Count;
				}
			}
			public static void AddUniqueRover(CarConstructor.PartShortInfo[,] newRover)
			{
				string roverHash = CarConstructor.GetConstructionZoneHash(newRover);
				if(!constructedRoverHashes.Contains(roverHash))
					constructedRoverHashes.Add(roverHash);
			}
			/// <summary>
			/// This counter and the similar ones below return only the cached field. Every
			/// assignment, even of an unchanged value, calls the matching CoreDataSaver method.
			/// </summary>
			private static int countOfStartingGameCache =  0;
			public static int CountOfStartingGame
			{
				get
				{
					return countOfStartingGameCache;
				}
				set
				{
					countOfStartingGameCache = value;
					CoreDataSaver.SaveCountOfStartingGame();
				}
			}
			/// <summary>
			/// Recomputed on each read as the sum of TotalFinishLevelCount over every entry in
			/// AllLevel; it is 0 when AllLevel is empty.
			/// </summary>
			public static int CountOfFinishingLevels
			{
				get
				{
					int result = 0;
					foreach(KeyValuePair<int, LevelData> fieldGame in AllLevel)
						result += fieldGame.Value.TotalFinishLevelCount;
					return result;
				}
			}

			private static int countOfRacingCache = 0;
			public static int CountOfRacing
			{
				get
				{
					return countOfRacingCache;
				}
				set
				{
					countOfRacingCache = value;
					CoreDataSaver.SaveCountOfRace();
				}
			}

			private static int countOfClosingRateMeSplash = 0;
			public static int CountOfClosingRateMeSplash
			{
				get
				{
					return countOfClosingRateMeSplash;
				}
				set
				{
					countOfClosingRateMeSplash = value;
					CoreDataSaver.SaveCountOfClosingRateMeSplash();
				}
			}
		
			private static int totalRaceCountCache = 0;
			public static int TotalRaceCount
			{
				get
				{
					return totalRaceCountCache;
				}
				set
				{
					totalRaceCountCache = value;
					CoreDataSaver.SaveTotalCountOfRace();
				}
			}
			
			/// <summary>
			/// Stays DateTime.MinValue until assigned. Unlike the counters, the setter saves only
			/// when the new value differs from the stored one.
			/// </summary>
			private static DateTime firstLaunchDate = DateTime.MinValue;
			public static DateTime FirstLaunchDate
			{
				get
				{
					return firstLaunchDate;
				}
				set
				{
					if(!firstLaunchDate.Equals(value))
					{
						firstLaunchDate = value;
						CoreDataSaver.SaveFirstLaunchDate();
					}
				}
			}

			private static int seqLocationFinishCache = 0;
			public static int SeqLocationFinish
			{
				get
				{
					return seqLocationFinishCache;
				}
				set
				{
					seqLocationFinishCache = value;
					CoreDataSaver.SaveSeqLocationFinish();
				}
			}
			
			private static int seqiAPCache = 0;
			public static int SeqiAP
			{
				get
				{
					return seqiAPCache;
				}
				set
				{
					seqiAPCache = value;
					CoreDataSaver.SaveSeqiAP();
				}
			}
			
			private static int moneyiAPCache = 0;
			public static int MoneyiAP
			{
				get
				{
					return moneyiAPCache;
				}
				set
				{
					moneyiAPCache = value;
					CoreDataSaver.SaveMoneyiAP();
				}
			}


			private static int seqBuyLocationCache = 0;
			public static int SeqBuyLocation
			{
				get
				{
					return seqBuyLocationCache;
				}
				set
				{
					seqBuyLocationCache = value;
					CoreDataSaver.SaveSeqBuyLocation();
				}
			}

			/// <summary>
			/// Starts as an empty lambda so SetMileage can invoke it without a null check; it must
			/// not be set to null.
			/// </summary>
			public static EventHandler MileageWasChanged = (sender, e) => {};
			private static float mileageCache = 0;
			public static float Mileage
			{
				get
				{
					return mileageCache;
				}
			}
			/// <summary>
			/// Negative input is stored as 0, for example -5 gives 0. The int is kept in a float
			/// field and read back through Mileage.
			/// </summary>
			public static void SetMileage(int mileage, object sender = null) {
				mileageCache = mileage < 0 ? 0 : mileage;
				// Listeners are raised after the cache is updated, so a handler reading Mileage
				// sees the new value.
				MileageWasChanged(sender, new EventArgs ());
			}
		}

		/// <summary>
		/// On first access the current UTC time is stored in PlayerPrefs as a tick count string.
		/// Every later read parses that string back, so the value stays fixed across launches.
		/// </summary>
		public static DateTime InstallData
		{
			get
			{
				if(!PlayerPrefs.HasKey(@"InstallDataTime"))
				{				
					PlayerPrefs.SetString(@"InstallDataTime", DateTime.UtcNow.Ticks.ToString());
				}
				return new DateTime((Int64)System.Convert.ToUInt64(PlayerPrefs.GetString(@"InstallDataTime")));
			}
		}

		/// <summary>
		/// The absolute difference keeps the span non-negative even if the device clock now reads
		/// earlier than the stored install time.
		/// </summary>
		public static TimeSpan TimeAfterInstall
		{
			get
			{
				return new TimeSpan(Math.Abs(DateTime.UtcNow.Ticks - InstallData.Ticks));
			}
		}

		/// <summary>
		/// Setting the count also recomputes the WATCH_VIDEO purchase reward from
		/// GetVideoViewBonus, then stores the count under "TodayAdViewsCount" in PlayerPrefs.
		/// </summary>
		public static int TodayAdViewsCount
		{
			get
			{
				return todayAdViewsCount;
			}
			set
			{
				todayAdViewsCount = value;
				CoreDataShop.Purchases[CoreDataShop.PurchaseType.WATCH_VIDEO].GameCoins =  new CurrencyItem(CoreData.GetVideoViewBonus (), CurrencyType.COINS);
				PlayerPrefs.SetInt(@"TodayAdViewsCount", todayAdViewsCount);
			}
		}

		/// <summary>
		/// The base is CurrentLevel.Coin times CoreDataSocial.GameCoinsRewardvideoCoef, never below
		/// GAME_COINS_FOR_VIDEO. A base of exactly 100 stays 100. Any other base moves up to the
		/// multiple of 50 above its integer part: 130 gives (2+1)*50 = 150, and 150 gives (3+1)*50
		/// = 200.
		/// </summary>
		public static int GetVideoViewBonus()
		{
			float coefGameCoinsFromWatchVideo = Math.Max (CurrentLevel.Coin * CoreDataSocial.GameCoinsRewardvideoCoef, GAME_COINS_FOR_VIDEO);
			int  currentCointsVideo = (int)coefGameCoinsFromWatchVideo;
			if ((coefGameCoinsFromWatchVideo != GAME_COINS_FOR_VIDEO) || (coefGameCoinsFromWatchVideo % GAME_COINS_FOR_VIDEO_ROUNDER > 0)) {
				currentCointsVideo = ((currentCointsVideo / GAME_COINS_FOR_VIDEO_ROUNDER) + 1) * GAME_COINS_FOR_VIDEO_ROUNDER;
			}
			
			// The rounded amount is doubled only when the active game event targets ads with the
			// DoubleCount type, so 150 becomes 300.
			if(GameEventsData.SomeGameEventIsActive)
			{
				var eventi = GameEventsData.ActiveGameEvent;
				if(eventi.CurrentEventTarget == GameEvent.EventTarget.Ad &&
				   eventi.CurrentEventType == GameEvent.EventType.DoubleCount)
					currentCointsVideo *= 2;
			}


			return currentCointsVideo;
		}

		/// <summary>
		/// The cache is assigned before FindSpecialEvent runs. When that method reads
		/// ActiveSpecialEvents, it gets this same list and does not recurse. Assigning null forces
		/// a rebuild on the next read.
		/// </summary>
		public static List<string> ActiveSpecialEvents
		{
			get
			{
				if(activeSpecialEventsCache == null)
				{
					activeSpecialEventsCache = new List<string>();
					FindSpecialEvent();
				}
				
				return activeSpecialEventsCache;
			}
			set
			{
				activeSpecialEventsCache = value;
			}
		}
		
		/// <summary>
		/// True only if the name is in the active list and not in CompletedSpecialEvents.
		/// </summary>
		public static bool EventActive(string eventName)
		{
			return ActiveSpecialEvents.Contains(eventName) && !CompletedSpecialEvents.Contains(eventName) ? true : false;
		}
		
		public static bool EventCompleted(string eventName)
		{
			return CompletedSpecialEvents.Contains(eventName);
		}
		
		/// <summary>
		/// Sorts each shop special event by NTP time and fills the active list in place. It then
		/// saves the whole active list to PlayerPrefs so it can be restored when NTP time is
		/// unavailable.
		/// </summary>
		public static void FindSpecialEvent()
		{
			DateTime now = NTP.Instance.DateNow;
			var actives = ActiveSpecialEvents;
			List<string> toadd = new List<string> ();
			List<string> activeNames = new List<string> ();
			activeNames.AddRange (PlayerPrefsX.GetStringArray (@"ActiveSpecialEventNames"));
			// Without a valid NTP time no dates are checked. Only events saved as active last time
			// and still present in CoreDataShop.SpecialEvents are restored, and nothing is saved.
			if (!NTP.IsOk) {
				foreach (SpecialEventItem eventi in CoreDataShop.SpecialEvents) {
					if (activeNames.Contains (eventi.EventName))
						actives.Add (eventi.EventName);
				}
				return;
			}
			// Checks run in this order: already completed, not yet started, past its end (marked
			// completed now), otherwise active. An event that is both completed and past its end
			// gets only the first branch's callback.
			foreach(SpecialEventItem eventi in CoreDataShop.SpecialEvents)
			{
				if(CompletedSpecialEvents.Contains(eventi.EventName))
				{
					Debug.Log("(88a44-2) " + eventi.EventName + " is already over");
					if(eventi.EventIsCompleted != null)
						eventi.EventIsCompleted(eventi);
				}
				else if(now < eventi.StartTime)
				{
					Debug.Log("(88a44-2) " + eventi.EventName + " has not yet begun");
					if(eventi.BeforEventStart != null)
						eventi.BeforEventStart(eventi);
				}
				else if(now > eventi.EndTime)
				{
					// The "was active" flag passed to OnEventComplete comes from the saved list,
					// not the in-memory one. It tells whether this player had the event active
					// before it expired.
					bool pre = activeNames.Contains(eventi.EventName);
					Debug.Log("(88a44-2) " + eventi.EventName + " is completing. wasActive : " + pre);
					eventi.SetEventCompleted();
					if(eventi.OnEventComplete != null)
						eventi.OnEventComplete(eventi, pre);
					if(eventi.EventIsCompleted != null)
						eventi.EventIsCompleted(eventi);
				}
				else if(!actives.Contains(eventi.EventName))
				{
					// The Contains check keeps repeated calls from adding the same active name
					// twice.
					Debug.Log("(88a44-2) " + eventi.EventName + " is active");
					
					actives.Add(eventi.EventName);
					toadd.Add (eventi.EventName);
				}
			}
			Debug.LogFormat("(88a44-3) activeSpecialEventNames : [{0}]", string.Join(",", activeNames.ToArray()));
			// The whole active list is saved, replacing the previous saved list.
			PlayerPrefsX.SetStringArray(@"ActiveSpecialEventNames", actives.ToArray());
		}
		
		/// <summary>
		/// Raised on every set and on the first lazy load. It starts as an empty delegate so it can
		/// be called without a null check.
		/// </summary>
		public static Action OnSpinsAvailableChanged = delegate() {};

		/// <summary>
		/// Starts at the sentinel so the first getter call loads the value from PlayerPrefs.
		/// </summary>
		private static int spinsAvailableCache = SPINS_AVAILABLE_IS_NOT_INIT;
		public static int SpinsAvailable
		{
			get
			{
				// Only the first read loads "SpinsRemains" (default 0) and notifies listeners;
				// later reads return the cache.
				if (spinsAvailableCache == SPINS_AVAILABLE_IS_NOT_INIT) {
					spinsAvailableCache = PlayerPrefs.GetInt(@"SpinsRemains", 0);
					OnSpinsAvailableChanged();
					Debug.Log(@"SpinsAvailable:Get spinsAvailableCache = " + spinsAvailableCache);
				}
				return spinsAvailableCache;
			}
			set
			{
				// Negative values are stored as 0, so the setter can never put the sentinel back.
				// PlayerPrefs.Save is called immediately so the count is written to disk, not just
				// held in memory.
				spinsAvailableCache = value;
				if (spinsAvailableCache < 0)
					spinsAvailableCache = 0;
				PlayerPrefs.SetInt(@"SpinsRemains", spinsAvailableCache);
				PlayerPrefs.Save();
				OnSpinsAvailableChanged();
				Debug.Log(@"SpinsAvailable:Set spinsAvailableCache = " + spinsAvailableCache);
			}
		}
		/// <summary>
		/// This is int.MinValue. It is a valid int that neither stored data (default 0) nor the
		/// clamped setter produces, so it can mark "not loaded".
		/// </summary>
		private const int SPINS_AVAILABLE_IS_NOT_INIT = -2147483648;

		public enum GameState { mainMenu, carBuild, startGame, gameRuning, pause, pilotDown, fuelEmpty, restart, restartFromCheckpoint, criticalAltitude, finish, returnToGame, timeIsOwer, none, startLoadingMenu, roverBuilderMenu }
		//Для определения какая сторона.
		public enum PartSide { left, right, top, bottom }
		//Обозначения режимов игры для превентивного получения ресурсов.
		public enum GameModeId { None, Normal, Dev, SpecialEvent, Tournament, GTournament, Moon, Dailychallenge }
		/// <summary>
		/// Gives the challenge mode the same number as GameModeManager.OBJECT_FOR_DAILY.
		/// </summary>
		public static class GameModeType { public const int Challenge = GameModeManager.OBJECT_FOR_DAILY; }

		public class GameModes
		{
			public static GameMode None = new GameMode();
			public static GameModeNormal Normal = new GameModeNormal ();
			public static GameModeDaily Moon = new GameModeDaily();
			public static GameModeSpecialEvent SpecialEvent = new GameModeSpecialEvent();
			public static GameModeTournament Tournament = new GameModeTournament ();
			public static GameModeGTournament GumblerGame = new GameModeGTournament();
			public static GameModeDailyChallenges DailyChallenges = new GameModeDailyChallenges();
			/// <summary>
			/// GumblerGame is not in this map, so Get returns null for GTournament, and likewise
			/// for Dev.
			/// </summary>
			private static Dictionary<GameModeId, GameMode> gameModeIdToObject = new Dictionary<GameModeId, GameMode>()
			{
				{GameModeId.None, GameModes.None},
				{GameModeId.Normal, GameModes.Normal},
				{GameModeId.SpecialEvent, GameModes.SpecialEvent},
				{GameModeId.Moon, GameModes.Moon},
				{GameModeId.Tournament, GameModes.Tournament},
				{GameModeId.Dailychallenge, GameModes.DailyChallenges}
			};
			public static GameMode Get(GameModeId id)
			{
				return gameModeIdToObject.ContainsKey (id) ? gameModeIdToObject [id] : null;
			}
		}

		private static CoreData.GameState gameStateCache = CoreData.GameState.none;
		public static CoreData.GameState lastGameState = CoreData.GameState.none;
		/// <summary>
		/// Rejected transitions: to the same state; from pilotDown or criticalAltitude to
		/// fuelEmpty; from finish to any failure state (fuelEmpty, criticalAltitude, pilotDown);
		/// from a failure state to pause or finish; and from restart to a failure state. For
		/// example, running out of fuel after finishing leaves the state at finish.
		/// </summary>
		public static CoreData.GameState gameState 
		{
			set 
			{
				if(gameStateCache == value)
					return;
				
				if(gameStateCache==CoreData.GameState.pilotDown && value == CoreData.GameState.fuelEmpty)
					return;
				
				if(gameStateCache==CoreData.GameState.criticalAltitude && value == CoreData.GameState.fuelEmpty)
					return;
				
				if(gameStateCache == CoreData.GameState.finish && (value == CoreData.GameState.fuelEmpty 
				                                                   || value == CoreData.GameState.criticalAltitude 
				                                                   || value == CoreData.GameState.pilotDown))
					return;
				
				if((gameStateCache == CoreData.GameState.fuelEmpty 
				    || gameStateCache == CoreData.GameState.criticalAltitude 
				    || gameStateCache == CoreData.GameState.pilotDown) 
				   && value == CoreData.GameState.pause)
					return;
				
				if((gameStateCache == CoreData.GameState.fuelEmpty 
				    || gameStateCache == CoreData.GameState.criticalAltitude 
				    || gameStateCache == CoreData.GameState.pilotDown) 
				   && value == CoreData.GameState.finish)
					return;

				if(gameStateCache == CoreData.GameState.restart 
				   && (value == CoreData.GameState.fuelEmpty 
				    || value == CoreData.GameState.criticalAltitude 
				    || value == CoreData.GameState.pilotDown))
					return;
				
				Debug.Log(@" -< GameState: " + value + " >- ");	

				// lastGameState changes only on accepted transitions, so it always holds the state
				// that was current just before the latest accepted change.
				lastGameState = gameStateCache;
				gameStateCache = value;
				GameStateChanged (null, EventArgs.Empty);
			}
			get 
			{
				return gameStateCache;
			}
		}
		public static EventHandler GameStateChanged = (sender, e) => {};

		public static bool CanPlayChallenge = true;

		private static GameMode gameModeCache = CoreData.GameModes.None;
		public static GameMode gameMode
		{
			get
			{
				return gameModeCache;
			}
			// There is no equality check, so assigning the current mode again calls OnEnable
			// again. Assigning null is logged and stored without calling anything.
			set
			{
				Debug.Log (@" -< GameMode: " + (value == null ? @"null" : value.Id.ToString()) + @" >- ");
				gameModeCache = value;
				if (gameModeCache != null)
					gameModeCache.OnEnable ();
			}
		}

		private static RC.Level.LevelParam currentLevel;
		/// <summary>
		/// The getter creates a default LevelParam when none is set, so it never returns null. Use
		/// CurrentLevelIsNull to test for null without that side effect.
		/// </summary>
		public static Level.LevelParam CurrentLevel 
		{ 
			set { currentLevel = value; }
			get{ return currentLevel ?? (currentLevel = new LevelParam ()); } 
		}
		public static bool CurrentLevelIsNull() { return currentLevel == null; }
		public enum CarPart { wheel, body }

		public class CarConstructor
		{
			public const int CoustructionZoneWidth = 10;
			public const int CoustructionZoneHeight = 5;

			/// <summary>
			/// Both grids are indexed [row, column], with 5 rows and 10 columns; empty cells are
			/// null.
			/// </summary>
			public static PartShortInfo[,] ConstructionZone = new PartShortInfo[CoustructionZoneHeight, CoustructionZoneWidth];
			public static PartShortInfo[,] PreloadedRoverZone = new PartShortInfo[CoustructionZoneHeight, CoustructionZoneWidth];

			private static bool preloadedRoverZoneIsClearCache = true;
			public static bool PreloadedRoverZoneIsClear
			{
				get
				{
					return preloadedRoverZoneIsClearCache;
				}
				// Setting true always replaces ConstructionZone with a new empty grid, even if the
				// flag was already true. Setting false leaves the grids as they are.
				set
				{
					if(value == true)
						ConstructionZone = new PartShortInfo[CoustructionZoneHeight, CoustructionZoneWidth];
					if (preloadedRoverZoneIsClearCache == value)
						return;
					preloadedRoverZoneIsClearCache = value;
				}
			}

			private static bool dailyRoverZoneIsClearCache = true;
			public static bool DailyRoverZoneIsClear
			{
				get
				{
					return dailyRoverZoneIsClearCache;
				}
				// Setting true always replaces PreloadedRoverZone with a new empty grid; the flag
				// itself is stored only when it changes.
				set
				{
					if(value == true)
						PreloadedRoverZone = new PartShortInfo[CoustructionZoneHeight, CoustructionZoneWidth];
					if (dailyRoverZoneIsClearCache == value)
						return;
					dailyRoverZoneIsClearCache = value;
				}
			}

			/// <summary>
			/// ObjectType defaults to Locked only for code that skips the constructor; this
			/// constructor always overwrites both fields.
			/// </summary>
			public class PartShortInfo
			{				
				public CoreDataShop.PartType ObjectType = CoreDataShop.PartType.Locked;
				public float RotatePosition = 0;
				
				public PartShortInfo (CoreDataShop.PartType objectType, float rotatePosition)
				{
					ObjectType = objectType;
					RotatePosition = rotatePosition;
				}
			}

			/// <summary>
			/// Each cell becomes "type:rotation;" and each row ends with "|". Null cells and type 0
			/// both give "0:0", and rotation is cut to an int, so 90.7 and 90.2 hash the same. The
			/// string is then passed to CryptUtility.Md5Sum.
			/// </summary>
			public static string GetConstructionZoneHash(PartShortInfo[,] zone)
			{
				string result = string.Empty;
				for(int h = 0; h < zone.GetLength(0); h++)
				{
					for(int w = 0; w < zone.GetLength(1); w++)
					{
						int type = zone[h,w] == null ? 0 : (int)zone[h,w].ObjectType;
						int pos = (zone[h,w] == null || type == 0) ? 0 : (int)zone[h,w].RotatePosition;
						result += type + ":" + pos + @";";
					}
					result += "|";
				}

				return CryptUtility.Md5Sum(result);
			}
			/// <summary>
			/// Reads only ConstructionZone and gives one string per row, with each cell as
			/// "type:rotation|". Unlike the hash, a non-null cell of type 0 keeps its rotation.
			/// </summary>
			public static List<string> GetRoverZoneList()
			{
				var RoverZone = new List<string>();
				for(int h = 0; h < CoreData.CarConstructor.CoustructionZoneHeight; h++)
				{
					string str = string.Empty;
					for(int w = 0; w < CoreData.CarConstructor.CoustructionZoneWidth; w++)
					{
						int type = CoreData.CarConstructor.ConstructionZone[h,w] == null ? 0 : (int)CoreData.CarConstructor.ConstructionZone[h,w].ObjectType;
						int pos = CoreData.CarConstructor.ConstructionZone[h,w] == null ? 0 : (int)CoreData.CarConstructor.ConstructionZone[h,w].RotatePosition;
						str += type + ":" + pos + @"|";
					}
					RoverZone.Add(str);
				}
				return RoverZone;
			}
			/// <summary>
			/// Serializes the row list with MiniJSON into a JSON array of five strings.
			/// </summary>
			public static string GetRoveZoneString()
			{
				string result = string.Empty;
				var roverZone = GetRoverZoneList();
				result = MiniJSON.Json.Serialize(roverZone);
				return result;
			}
		}
	}
}
