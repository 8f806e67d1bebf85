/*
 * Runs a fixed monthly schedule of game events keyed by day of the month, using the device's local
 * clock. Each query scans AllGameEvents again, which must stay sorted by activation day. The last
 * entry is a None-type marker that only closes the final range. Callers ask whether an event is
 * active now (used by CoreData's ad reward) and which events come next, wrapping from the end of
 * the month to the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RC;
using RC.DataItem;
using RC.UI;
using Debug = UnityEngine.Debug;
using static TextPresets;

namespace RC {
	public class GameEventsData {
		public GameEventsData ()
		{
			
		}

		/// <summary>
		/// Must stay in ascending day order. The final entry with type None bounds the previous
		/// event's range and is skipped when listing upcoming events.
		/// </summary>
		static List<GameEvent> AllGameEvents = new List<GameEvent>(){
			new GameEvent(4, TimeSpan.FromHours(22), EVENT_DISCOUNT25_LEVELS, 299, GameEvent.EventType.Discount25, GameEvent.EventTarget.Location),
			new GameEvent(8, TimeSpan.FromHours(22), EVENT_DISCOUNT25_WHEELS, 296, GameEvent.EventType.Discount25, GameEvent.EventTarget.PlaneCategory, PlaneGetEquipment.PlaneCategory.wheels),
			new GameEvent(12, TimeSpan.FromHours(22), EVENT_DISCOUNT25_CLOTH, 300, GameEvent.EventType.Discount25, GameEvent.EventTarget.PlaneCategory, PlaneGetEquipment.PlaneCategory.clothes),
			new GameEvent(16, TimeSpan.FromHours(22), EVENT_DISCOUNT25_FRAME, 292, GameEvent.EventType.Discount25, GameEvent.EventTarget.PlaneCategory, PlaneGetEquipment.PlaneCategory.frames),
			new GameEvent(20, TimeSpan.FromHours(22), EVENT_DISCOUNT25_UTILITY_PARTS, 290, GameEvent.EventType.Discount25, GameEvent.EventTarget.PlaneCategory, PlaneGetEquipment.PlaneCategory.utils),
			new GameEvent(24, TimeSpan.FromHours(22), EVENT_DISCOUNT25_COCKPITS, 295, GameEvent.EventType.Discount25, GameEvent.EventTarget.PlaneCategory, PlaneGetEquipment.PlaneCategory.cockpits),
			new GameEvent(28, TimeSpan.FromHours(22), EVENT_DISCOUNT25_PART_UPGRADES, 302, GameEvent.EventType.Discount25, GameEvent.EventTarget.Upgrade),
			  new GameEvent(31, TimeSpan.FromHours(00), EVENT_NO_DESCRIPTION, 0, GameEvent.EventType.None, GameEvent.EventTarget.None),
		};

		/// <summary>
		/// Keyed by the same numbers passed first to the GameEvent constructors above.
		/// </summary>
		public static Dictionary<int, string> AllGameEventNotifications = new Dictionary<int, string> () {
			{ 4, NOTIFICATION_DISCOUNT25_LEVELS },
			{ 8, NOTIFICATION_DISCOUNT25_WHEELS },
			{ 12, NOTIFICATION_DISCOUNT25_CLOTH},
			{ 16, NOTIFICATION_DISCOUNT25_FRAMES},
			{ 20, NOTIFICATION_DISCOUNT25_UTILITY_PARTS},
			{ 24, NOTIFICATION_DISCOUNT25_COCKPITS},
			{ 28, NOTIFICATION_DISCOUNT25_UPGRADE}
		};

		static int activeGameEvent = -1;
		/// <summary>
		/// Both properties rescan the schedule on every read, so back-to-back reads near a boundary
		/// can disagree.
		/// </summary>
		public static bool SomeGameEventIsActive
		{
			get
			{
				activeGameEvent = findActiveGameEventID ();
				return activeGameEvent == -1 ? false : true;
			}
		}
		public static GameEvent ActiveGameEvent
		{
			get
			{
				activeGameEvent = findActiveGameEventID ();
				return activeGameEvent == -1 ? null : AllGameEvents[activeGameEvent];
			}
		}

		/// <summary>
		/// Walks forward in a cycle from the current or latest event, skipping None entries. For
		/// example, from index 1 with countEvents 2 it returns indices 2 and 3. From index 6, index
		/// 7 is skipped and the walk wraps to index 0.
		/// </summary>
		public static List<GameEvent> GetNextGameEvents(int countEvents)
		{
			int lastEventID = findLastActiveGameEventID ();
			List<GameEvent> result = new List<GameEvent> ();
			if (lastEventID == -1)
				return result;
				
			int currentEventIDX = lastEventID;
			int addedEvents = 0;
			do
			{
				currentEventIDX++;
				if(currentEventIDX >= AllGameEvents.Count)
					currentEventIDX = 0;

				if(AllGameEvents[currentEventIDX].CurrentEventType != GameEvent.EventType.None)
				{
					result.Add(AllGameEvents[currentEventIDX]);
					addedEvents++;
				}
				
			} while(addedEvents < countEvents);
			
			return result;
			
		}

		/// <summary>
		/// Entry i matches when today's day is in [its day, next entry's day) and the time is no
		/// later than midnight of its day plus its Duration. For example, on the 5th the day is in
		/// [4,8), but the 22-hour window of the 4th has passed, so the result is -1.
		/// </summary>
		static int findActiveGameEventID()
		{
			DateTime currentTime = DateTime.Now;
			for(int eventIDX=0; eventIDX<AllGameEvents.Count-1; eventIDX++)
			{
				if(currentTime.Day >= AllGameEvents[eventIDX].DayActivated && currentTime.Day < AllGameEvents[eventIDX+1].DayActivated)
				{
					DateTime gameEventDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, AllGameEvents[eventIDX].DayActivated, 0, 0, 0);
					gameEventDateTime = gameEventDateTime.Add(AllGameEvents[eventIDX].Duration);
					if(currentTime <= gameEventDateTime)
						return eventIDX;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// On or before the first entry's day, the latest non-None entry is returned. Otherwise it
		/// returns the entry whose range holds today, where the second-to-last entry covers every
		/// day from its own onward. For example, day 10 gives index 1 and day 30 gives index 6.
		/// </summary>
		static int findLastActiveGameEventID()
		{
			DateTime currentTime = DateTime.Now;

			if(AllGameEvents.Count > 0)
			{
				if(currentTime.Day <= AllGameEvents[0].DayActivated)
				{
					for(int eventIDX=AllGameEvents.Count-1; eventIDX>=0; eventIDX--)
					{
						if(AllGameEvents[eventIDX].CurrentEventType != GameEvent.EventType.None)
							return eventIDX;
					}
				}
				else
				{
					for(int eventIDX=0; eventIDX<AllGameEvents.Count-1; eventIDX++)
					{
						if(currentTime.Day >= AllGameEvents[eventIDX].DayActivated && (eventIDX+1 == AllGameEvents.Count-1 || currentTime.Day < AllGameEvents[eventIDX+1].DayActivated))
						{
							return eventIDX;
						}
					}
				}
			}
			return -1;
		}
	}
}
