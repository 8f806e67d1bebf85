/*
 * Holds one level's saved record values and lifetime statistics as plain settable members.
 * DataType has one entry per member, in the same order as the member declarations, with None in
 * front. The long constructor rebuilds a LevelData from values that are already known. The
 * two-argument constructor creates a fresh entry with counters at zero.
 */
using System.Collections.Generic;
public class LevelData {
	/// <summary>
	/// None is 0, so each following name's numeric value is one more than the member before it.
	/// Adding, removing or reordering members without changing this enum in the same way breaks
	/// that alignment.
	/// </summary>
	public enum DataType {
		None = 0, LevelId, Purchased, RecordMileage, RecordFlightTime, MaxLenght, UserLevel, CountOfTry, WasComplete, RecordTimePoint,
		TotalRaceStarts, TotalDeathsByGazoline, TotalDeathsByPilotDown, TotalPartsWereBrake, TotalFinishLevelCount, TotalCoinsCollected,
		TotalJerrycansCollected, TotalFlyTime, TotalDistanceTravelled, TotalDeliveredSkullFrame
	};
	public int LevelId {get;set;}
	public bool Purchased {get;set;}
	public float RecordMileage {get;set;}
	public float RecordFlightTime {get;set;}
	public float MaxLenght {get;set;}
	public int UserLevel {get;set;}
	public int CountOfTry {get;set;}
	public bool WasComplete {get;set;}
	/// <summary>
	/// Unlike the other members this is a field, not a property. Both constructors replace the list
	/// created by this initializer.
	/// </summary>
	public List<double> RecordTimePoint = new List<double>();
	public int TotalRaceStarts {get;set;}
	public int TotalDeathsByGazoline {get;set;}
	public int TotalDeathsByPilotDown {get;set;}
	public int TotalPartsWereBrake {get;set;}
	public int TotalFinishLevelCount {get;set;}
	public int TotalCoinsCollected {get;set;}
	public int TotalJerrycansCollected {get;set;}
	public float TotalFlyTime {get;set;}
	public float TotalDistanceTravelled {get;set;}
	public int TotalDeliveredSkullFrame {get;set;}
	
	/// <summary>
	/// Each argument is assigned unchanged. recordTimePoint is stored by reference, so the caller's
	/// list and this object share one list. A null list stays null.
	/// </summary>
	public LevelData(int levelID, bool purchased, float recordMileage, float recordFlightTime, float maxLenght, int userLevel,
	                 int countOfTry, bool wasComplete, List<double> recordTimePoint, int totalRaceStarts, int totalDeathsByGazoline,
	                 int totalDeathsByPilotDown, int totalPartsWereBrake, int totalFinishLevelCount, int totalCoinsCollected,
	                 int totalJerrycansCollected, float totalFlyTime, float totalDistanceTravelled, int totalDeliveredSkullFrame)
	{
		LevelId = levelID;
		Purchased = purchased;
		RecordMileage = recordMileage;
		RecordFlightTime = recordFlightTime;
		UserLevel = userLevel;
		MaxLenght = maxLenght;
		CountOfTry = countOfTry;
		WasComplete = wasComplete;
		RecordTimePoint = recordTimePoint;
		TotalRaceStarts = totalRaceStarts;
		TotalDeathsByGazoline = totalDeathsByGazoline;
		TotalDeathsByPilotDown = totalDeathsByPilotDown;
		TotalPartsWereBrake = totalPartsWereBrake;
		TotalFinishLevelCount = totalFinishLevelCount;
		TotalCoinsCollected = totalCoinsCollected;
		TotalJerrycansCollected = totalJerrycansCollected;
		TotalFlyTime = totalFlyTime;
		TotalDistanceTravelled = totalDistanceTravelled;
		TotalDeliveredSkullFrame = totalDeliveredSkullFrame;
	}
	
	/// <summary>
	/// Both parameters are optional, so new LevelData() gives level 0, not purchased, with every
	/// counter and record at zero.
	/// </summary>
	public LevelData(int levelID = 0, bool purchased = false)
	{
		LevelId = levelID;
		Purchased = purchased;
		RecordMileage = 0f;
		RecordFlightTime = 0f;
		UserLevel = 0;
		// MaxLenght starts at float.MaxValue rather than 0, unlike every other numeric member.
		MaxLenght = float.MaxValue;
		CountOfTry = 0;
		WasComplete = false;
		RecordTimePoint = new List<double>();
		TotalRaceStarts = 0;
		TotalDeathsByGazoline = 0;
		TotalDeathsByPilotDown = 0;
		TotalPartsWereBrake = 0;
		TotalFinishLevelCount = 0;
		TotalCoinsCollected = 0;
		TotalJerrycansCollected = 0;
		TotalFlyTime = 0f;
		TotalDistanceTravelled = 0f;
		TotalDeliveredSkullFrame = 0;
	}
}
