/*
 * Static helpers used across the game. They cover a cached scene lookup, side-by-side layout of
 * tk2d sprites and texts, and PlayerPrefs booleans stored as 0 or 1. They also load a mission's
 * saved stats into CoreData.CurrentLevel, run delayed actions and shrink or truncate text to fit a
 * width, and there are small array and string helpers. The methods are independent except the
 * layout helpers, which all funnel into PositionObjectAndObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Text;
using System.Collections;

namespace TORDATOR
{
    public static class RC2Utill
    {
		/// <summary>
		/// Each value is used as a multiplier in PositionObjectAndObject, shifting the pair's
		/// centre by plus, zero or minus half their combined width.
		/// </summary>
		public enum Anchor
		{
			Left = 1, // left object right to this
			Middle = 0, // objects around
			Rigth = -1 // right object left to this
		}

		/// <summary>
		/// The first match found is stored in the caller's field, so later calls skip the scene
		/// search.
		/// </summary>
		public static T GetInstance<T>(ref T _instance) where T : MonoBehaviour
        {
            if (_instance == null) {
				_instance = Object.FindObjectOfType<T>();
            }

			return _instance;
		}

		public static void PositionIconAndText(this tk2dBaseSprite refTo, tk2dTextMesh refFrom, RC2Utill.Anchor anchor = Anchor.Middle, float spaceBetween = 0, bool swap = false)
		{
			// With swap, the text goes first and Middle is always used; anchor is ignored in that
			// branch.
			if (swap)
			{
				PositionObjectAndObject(refFrom.transform, refFrom.GetEstimatedMeshBoundsForString(refFrom.text).size.x, refTo.transform, refTo.GetBounds().size.x, Anchor.Middle, spaceBetween);
			}
			else
			{
				PositionObjectAndObject(refTo.transform, refTo.GetBounds().size.x, refFrom.transform, refFrom.GetEstimatedMeshBoundsForString(refFrom.text).size.x, anchor, spaceBetween);
			}
		}

		public static void PositionTextAndText(tk2dTextMesh refTextTo, tk2dTextMesh refTextFrom, RC2Utill.Anchor anchor = Anchor.Middle, float spaceBetween = 0)
		{
			PositionObjectAndObject(refTextTo.transform, refTextTo.GetEstimatedMeshBoundsForString(refTextTo.text).size.x,
				refTextFrom.transform, refTextFrom.GetEstimatedMeshBoundsForString(refTextFrom.text).size.x
				, anchor, spaceBetween);
		}

		public static void PositionObjectAndObject(Transform obj1, float obj1Width, Transform obj2, float obj2Width, Anchor anchor, float spaceBetween = 0)
		{
			var obj1Position = obj1.localPosition;
			var obj2Position = obj2.localPosition;

			// With widths 4 and 2, space 1 and Middle, the centre is 0, obj1 goes to -1.5 and obj2
			// to 2.5, leaving a gap of 1 between their edges. Left adds 3 to both x positions, and
			// Rigth subtracts 3.
			var center = (int)anchor * (obj1Width + obj2Width) / 2;

			obj1Position.x =  center - (obj2Width + spaceBetween) / 2;
			obj2Position.x =  center + (obj1Width + spaceBetween) / 2;
			// Both objects are put on the same line, at local y 0.
			obj1Position.y = obj2Position.y = 0;

			obj1.localPosition = obj1Position;
			obj2.localPosition = obj2Position;
		}

		public static Vector3 GetRandomVector3(Vector3 from, Vector3 to)
		{
			return new Vector3(Random.Range(from.x, to.x),
			                   Random.Range(from.y, to.y),
			                   Random.Range(from.z, to.z));
		}

		/// <summary>
		/// Returns the stored 0 or 1 so a caller can put it in the cache that GetBool reads.
		/// </summary>
		public static int SetBool(string prefsPresets, bool value)
		{
			int val = value ? 1 : 0;
			PlayerPrefs.SetInt(prefsPresets, val);

			return val;
		}

		public static bool GetBool(string prefsPresets, int defaultValue, ref int cache)
		{
			// A negative cache means the value is not loaded yet, so PlayerPrefs is read once and
			// the value kept. Any positive stored value reads as true.
			if (cache < 0) {
				cache = PlayerPrefs.GetInt(prefsPresets, defaultValue);
				return cache > 0;
			} else
				return cache > 0;
		}
		
		public static LevelData SetCurrentLevelByMissionId(int missionId, RC.CoreDataShop.PartType[] excludeParts = null){
			RC.Level.LevelParam tmp = new RC.Level.LevelParam();
			// The new LevelParam is assigned before it is filled, so the fields below reach
			// CurrentLevel through the same reference.
			RC.CoreData.CurrentLevel = tmp;

			// An unknown mission gets a fresh LevelData, which is saved at once.
			if (!RC.CoreData.AllLevel.ContainsKey(missionId)) {
				RC.CoreData.AllLevel.Add(missionId, new LevelData(missionId, true));
				RC.CoreDataSaver.SaveLevelByID(missionId);
			}

			LevelData level = RC.CoreData.AllLevel[missionId];
			tmp.levelID = missionId;
			tmp.recordMileage = level.RecordMileage;
			tmp.recordFlightTime = level.RecordFlightTime;
			tmp.purchased = level.Purchased;
			tmp.userLevel = level.UserLevel;
			tmp.missionWasComplete = level.WasComplete;
			tmp.RecordTimePoint = level.RecordTimePoint;
			tmp.countOfTry = level.CountOfTry;
			tmp.totalRaceStarts = level.TotalRaceStarts;
			tmp.totalDeathsByGazoline = level.TotalDeathsByGazoline;
			tmp.totalDeathsByPilotDown = level.TotalDeathsByPilotDown;
			tmp.totalPartsWereBrake = level.TotalPartsWereBrake;  
			tmp.totalFinishLevelCount = level.TotalFinishLevelCount;
			tmp.totalCoinsCollected = level.TotalCoinsCollected;
			tmp.totalJerrycansCollected = level.TotalJerrycansCollected;
			tmp.totalFlyTime = level.TotalFlyTime;
			tmp.totalDistanceTravelled = level.TotalDistanceTravelled;
			tmp.totalDeliveredSkullFrame = level.TotalDeliveredSkullFrame;

			tmp.ExcludeParts = excludeParts;
			 
			return level;
		}

		public static Coroutine WaitAndInvokeAction(MonoBehaviour obj, float seconds, System.Action actions){
			return obj.StartCoroutine(waitAndInvokeAction_routine(seconds, actions));
		}
		
		/// <summary>
		/// Runs on obj, so Unity stops it, and the action never runs, if obj is destroyed or its
		/// GameObject is deactivated first.
		/// </summary>
		static IEnumerator waitAndInvokeAction_routine(float seconds, System.Action actions){
			yield return new WaitForSeconds(seconds);
			actions.Invoke();
		}


		/// <summary>
		/// Every slot gets the same element, which for class types is one shared reference. The
		/// array itself is returned for chaining.
		/// </summary>
		public static T[] FillArray<T>(this T[] arr, T element)
		{
			for (int i = 0; i < arr.Length; i++)
			{
				arr[i] = element;
			}
			return arr;
		}

		/// <summary>
		/// Lists only persistent listeners, each as Target.Method(), joined with commas.
		/// </summary>
		public static string UnityEventToString(UnityEvent e){
			string[] methodNames = new string[e.GetPersistentEventCount()];
			
			for (int i = 0; i < methodNames.Length; i++) {
				string objName = e.GetPersistentTarget(i).name;
				string methodName = e.GetPersistentMethodName(i);
				methodNames[i] = objName + '.' + methodName + "()";
			}
			
			return string.Join(", ", methodNames);
		}
		
		public static void SetTextWithScaling(tk2dTextMesh textMesh, float width, string text)
		{
			textMesh.text = text;
			
			var textWidth = textMesh.GetEstimatedMeshBoundsForString(text).size.x * textMesh.scale.x / textMesh.scale.x;
			// Scale is width divided by text width, clamped to at most 1, so text only shrinks. A
			// width of 4 and text width 8 give 0.5, while shorter text stays at scale 1.
			textMesh.transform.localScale = Vector3.one * Mathf.Clamp01(width / textWidth);
		}

		public static void SetTextWithScaling(this ShadowTextMesh textMesh, float width, string text)
		{
			textMesh.setText(text);
			textMesh.transform.localScale = Vector3.one * Mathf.Clamp01(width / textMesh.getTextLenght());
		}


        /// <summary>
        /// Sets the text and pastes ellipsis (...) if length text more than maximum width dummy text.
        /// </summary>
        /// <param name="textMesh">Text mesh.</param>
        /// <param name="excessByUnit">Excess by unit.</param>
        /// <param name="text">Text.</param>
		public static void SetTextAndPastEllipsis(this tk2dTextMesh textMesh, float excessByUnit, string text)
		{
			float textWidth = textMesh.GetEstimatedMeshBoundsForString(text).size.x;
			float targetTextWidth = textWidth - excessByUnit;

			// Rejected when excessByUnit is negative or at least the full text width, since
			// nothing would be left to show.
			if (excessByUnit < 0 || targetTextWidth <= 0)
			{
				Debug.LogErrorFormat("(12b3f9) Error SetTextAndPastEllipsis (textMesh:{0}, excessByUnit:{1}, text:{2})", textMesh == null ? "null" : textMesh.ToString(), excessByUnit, text);
				return;
			}

			int rideTextIndex = text.Length;
			int indexStep = text.Length / 2;
			
			
			string resultText = text;
			
			// Binary search on character count until the width is within 0.3 of the target. With
			// 16 one-unit characters and excess 5 (target 11), the count goes 8, 12, 10, 11, then
			// stops when the step reaches 0.
			while (Mathf.Abs(textWidth - targetTextWidth) > 0.3f && indexStep > 0)
			{
				if (textWidth > targetTextWidth)
					rideTextIndex -= indexStep;
				else
					rideTextIndex += indexStep;
				indexStep /= 2;
				
				resultText = text.Substring(0, rideTextIndex);
				textWidth = textMesh.GetEstimatedMeshBoundsForString(resultText).size.x;
			}

			// The last three kept characters give way to the ellipsis, and a cut of three
			// characters or fewer gets none. With an excess of 0.3 or less the loop is skipped, so
			// the ellipsis replaces the last three characters of the full text.
			if (rideTextIndex > 3)
				resultText = text.Substring(0, rideTextIndex-3) + "...";
			
			textMesh.text = resultText;
		}

		public static StringBuilder Join<T>(T[] objs, string separator, StringBuilder sb = null){
			if (sb == null) {
				sb = new StringBuilder();
			}
			
			// An empty array leaves the builder unchanged. Otherwise separators go only between
			// items.
			if(objs.Length == 0)
				return sb;
			
			for (int i = 0; i < objs.Length - 1; i++)
				sb.Append(objs[i].ToString()).Append(separator);
			
				sb.Append(objs[objs.Length - 1].ToString());
			
			return sb;
		}

        /// <summary>
        /// Copy a T type object in indicated parent.
        /// </summary>
        /// <returns>Indicated object copy.</returns>
        /// <param name="original">Original.</param>
        /// <typeparam name="T">MonoBehaviour type.</typeparam>
		public static T CopyToSameParent<T>(this T original) where T : MonoBehaviour
		{
			// The copy is parented like the original and given its local position.
			var copy = Object.Instantiate<T>(original);
			copy.transform.parent = original.transform.parent;
			copy.transform.localPosition = original.transform.localPosition;
			return copy; 
		}
	}
}
