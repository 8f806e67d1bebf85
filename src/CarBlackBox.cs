/*
 * Tracks the rover cabin during play and publishes its telemetry through static state. Each
 * FixedUpdate snapshots the cabin transform, derives mileage, time points, speed, altitude and
 * velocity, writes changed values into CoreData.CurrentLevel and raises static Actions that trophy
 * tasks subscribe to. Part colliders feed contacts into one static dictionary through
 * UpdateCollision and DeleteCollision, which visualizeCollision reads each step to decide whether
 * the rover is airborne and to time flights. The statistics outlive the component, so
 * ClearAllStats resets them between runs; energy handlers are attached in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RC;
using RC.CarElement;
using RC.Level;
using RC.SDK;
using RC.UI;

public class CarBlackBox : MonoBehaviour
{
    public static float TopCriticalAltitude = 30f;
    public static float BottomCriticalAltitude = -20f;
    public static readonly float EPSILON = 0.001f;
    public static readonly float METRIC_COEFF = 2f;		// for 1 meter in game world we need METRIC_COEFF of meters or cm
    /// <summary>
    /// Cabin position from the previous physics step, in mileage units (world units divided by
    /// METRIC_COEFF); calculateSpeed measures this step's displacement from it.
    /// </summary>
    public static float previousMileageX = 0f;
    public static float previousMileageY = 0f;
	private float realMileage = 0f;				// current rover distance from start
    private float realVectorMileage = 0f;       // distance from start
    private int mileageIndexer = 0;             // to count entered level of mileage in hundred 
    private int timePointindexer = -1;             // to count entered level of mileage in hundred 

    private const int PART_LAYER = 11;
    private const int UI_LAYER = 13;
    private const string LEVEL_STOPWATCH = "LevelStopwatch";

    private static Rigidbody2D _roverRigidbody2D = null;
    private Transform cabinTransformCache = null;
    public static Vector3 cabinTransformPosition = Vector3.zero;
    /// <summary>
    /// Set once any contact reaches a non-part layer or a collider not tagged Hero; flight timing
    /// in visualizeCollision runs only after that, and ClearAllStats resets it.
    /// </summary>
    private static bool haveOneCollision = false;
    /// <summary>
    /// Time.time when the current flight began; a value within EPSILON of 0 means no flight is
    /// being timed.
    /// </summary>
    private static float startFlightTime = 0f;
    private static float flightTimeCache = 0f;

    [SerializeField]
    float flyRewardDelay = 0.5f;
    private static float flyRewardDelayStatic = 0.5f;

    private static Dictionary<int, ContactPoint2D> collisionsOfParts = new Dictionary<int, ContactPoint2D>();    // part ID - collision ContactPoint2D
    /// <summary>
    /// Result of the last visualizeCollision pass: true when no stored contact passes the filter,
    /// which is treated as being airborne.
    /// </summary>
    public static bool noCollisions = false;
    public static Action NewCollizionStarted = () => { };

    public static Action<float> MileageChangeAction = (obj) => { };

    public static Action speedWasChanged = () => { };
    private static float speedCache = 0;
    /// <summary>
    /// Rover speed in kilometers per hour
    /// </summary>
    public static float speed
    {
        get { return speedCache; }
        set
        {
            speedCache = value;
            speedWasChanged();
        }
    }

    private static Vector3 speedVectorCache;
    public static Vector3 speedVector
    {
        get { return speedVectorCache; }
        set
        {
            speedVectorCache = value;
        }
    }
    public static Action exactSpeedWasChanged = () => { };
    private static float exactSpeedCache = 0;
    public static float exactSpeed
    {
        get { return exactSpeedCache; }
        set
        {
            exactSpeedCache = value;
            exactSpeedWasChanged();
        }
    }

    public static Action tiltWasChanged = () => { };
    private static Quaternion tiltCache;
    public static Quaternion tilt
    {
        set
        {
            tiltCache = value;
            tiltWasChanged();
        }
        get
        {
            return tiltCache;
        }
    }

    public static Action altitudeWasChanged = () => { };

    private static float altitudeCache = 0;
    public static float altitude
    {
        set
        {
            altitudeCache = value;
            altitudeWasChanged();
        }
        get
        {
            return altitudeCache;
        }
    }

    private Transform cabinTransform
    {
        get
        {
            if (cabinTransformCache == null)
                cabinTransformCache = gameObject.transform;

            return cabinTransformCache;
        }
        set
        {
            cabinTransformCache = value;
        }
    }
    public static Rigidbody2D roverRigidbody2D
    {
        get
        {
            return _roverRigidbody2D;
        }
        set
        {
            _roverRigidbody2D = value;
        }
    }

    public static Action flightTimeWasChanged = () => { };
    public static float flightTime
    {
        get
        {
            return flightTimeCache;
        }
        set
        {
            flightTimeCache = value;
            flightTimeWasChanged();
        }
    }

    public static float FlyRewardDelay
    {
        get { return flyRewardDelayStatic; }
    }

    void OnDestroy()
    {
        clearAllCollisions();
        CoreData.CurrentLevel.energyIsEmpty -= energyIsEmptyAction;
        CoreData.CurrentLevel.energyWasChanged -= energyChangedAction;
    }

    void Awake()
    {
        // The static rigidbody reference is overwritten by each instance's Awake;
        // calculateSpeedVector reads it every step.
        roverRigidbody2D = cabinTransform.GetComponent<Rigidbody2D>();

        flyRewardDelayStatic = flyRewardDelay;
    }

    /// <summary>
    /// Writes the backing fields directly, so no change Actions fire; collisionsOfParts and the
    /// per-instance mileage counters are left as they are.
    /// </summary>
    public static void ClearAllStats()
    {
        speedCache = 0f;
        exactSpeedCache = 0f;
        tiltCache = new Quaternion();
        altitudeCache = 0f;
        flightTimeCache = 0f;

        startFlightTime = 0f;
        haveOneCollision = false;

        previousMileageX = 0f;
        previousMileageY = 0f;
    }

    /// <summary>
    /// Aligns the speed baseline with the current cabin snapshot so the next calculateSpeed sees
    /// zero displacement instead of counting a jump in position as travel.
    /// </summary>
    public static void ResetPrevCabinPosition()
    {
        previousMileageX = cabinTransformPosition.x / METRIC_COEFF;
        previousMileageY = cabinTransformPosition.y / METRIC_COEFF;
    }

    void Start()
    {
        CoreData.CurrentLevel.energyIsEmpty += energyIsEmptyAction;
        CoreData.CurrentLevel.energyWasChanged += energyChangedAction;

        AudioManager.StartControlFxAudio();
    }

    /// <summary>
    /// Order matters: calculatePos must refresh cabinTransformPosition before calculateSpeed reads
    /// it, and calculateRealTime uses the mileage that calculateRealMileage has just written.
    /// </summary>
    void FixedUpdate()
    {
        calculatePos();
        calculateTilt();

        calculateRealMileage();
        calculateRealTime();
        calculateSpeed();
        calculateAltitude();
        calculateSpeedVector();

        if (CoreData.gameState == CoreData.GameState.gameRuning)
            visualizeCollision();
    }

    /// <summary>
    /// Called with one part's contacts; the latest qualifying contact overwrites any earlier entry
    /// for that partID, so the dictionary holds at most one contact per part.
    /// </summary>
    public static void UpdateCollision(Collision2D collision, int partID)
    {
        foreach (ContactPoint2D contact in collision.contacts)
        {
			// Any contact whose other collider is off PART_LAYER, or whose collider is not tagged
			// Hero, marks that the rover has touched something.
			if((contact.otherCollider.gameObject.layer != PART_LAYER)||
                (contact.collider.tag != TagPresets.Hero) )
			{
				haveOneCollision = true;
			}

            if (contact.otherCollider == null ||
                    (contact.otherCollider.gameObject.layer == UI_LAYER) ||
                    contact.collider.tag == TagPresets.Hero)
                continue;

            collisionsOfParts[partID] = contact;
        }
    }
    public static void DeleteCollision(int partID)
    {
        if (collisionsOfParts.ContainsKey(partID))
            collisionsOfParts.Remove(partID);
    }
    /// <summary>
    /// Recomputes noCollisions from the stored contacts using the same filter as UpdateCollision;
    /// the first qualifying contact fires NewCollizionStarted, so it fires on every physics step
    /// while contact persists, not only when contact begins.
    /// </summary>
    private static void visualizeCollision()
    {
        noCollisions = true;
        foreach (var collisionPair in collisionsOfParts)
        {
            if (collisionPair.Value.otherCollider == null ||
                 (collisionPair.Value.otherCollider.gameObject.layer == UI_LAYER) ||
                 collisionPair.Value.collider.tag == TagPresets.Hero)
                continue;

            noCollisions = false;

            NewCollizionStarted();

            if (SplashDevMenu.isLogDebugInfo)
                Debug.DrawRay(collisionPair.Value.point, 
                    (Vector3)collisionPair.Value.normal + new Vector3(7f, 7f, 7f), Color.cyan);

            break;
        }

		if (haveOneCollision) 
		{
			calculateFlightTime ();
		}
    }
    private static void clearAllCollisions()
    {
        collisionsOfParts.Clear();
    }
    /// <summary>
    /// Take-off stores Time.time; landing rounds the elapsed time to 0.1 s and, if it reaches
    /// FlyRewardDelay, keeps it as the level's best flight and adds it to totalFlyTime, then clears
    /// the start. Example: take-off at 10.00 and landing at 11.27 gives 1.3 s, counted with a 0.5 s
    /// delay; a 0.44 s hop rounds to 0.4 and is dropped.
    /// </summary>
    private static void calculateFlightTime()
    {
		if (noCollisions && System.Math.Abs(startFlightTime) < CarBlackBox.EPSILON)
        {
            startFlightTime = Time.time;
        }

        if (!noCollisions && System.Math.Abs(startFlightTime) > CarBlackBox.EPSILON)
        {
            float flightTimeRegardDelay = (float)(System.Math.Round(Mathf.Abs((startFlightTime - Time.time)), 1));

            if (flightTimeRegardDelay >= flyRewardDelayStatic)
            {
                // Keeps the longest single flight as the level's flightTime. The running total
                // adds this flight's length.
                CoreData.CurrentLevel.flightTime =
                    (CoreData.CurrentLevel.flightTime <= flightTimeRegardDelay)
                        ? flightTimeRegardDelay
                        : CoreData.CurrentLevel.flightTime;
				
                CoreData.CurrentLevel.totalFlyTime += flightTimeRegardDelay;
            }
            startFlightTime = 0f;
        }
        // While still airborne the running duration is published through flightTime once it passes
        // the delay; flightTime keeps its last value after landing.
        if (noCollisions && System.Math.Abs(startFlightTime) > CarBlackBox.EPSILON)
        {
            float flightTimeRegardDelay = (float)(System.Math.Round(Mathf.Abs(startFlightTime - Time.time), 1));
            if (flightTimeRegardDelay >= flyRewardDelayStatic)
                flightTime = flightTimeRegardDelay;
        }
    }

	/// <summary>
	/// Attached in Start to the level's energy events: running out of energy switches the game to
	/// fuelEmpty and silences control sounds.
	/// </summary>
	private void energyIsEmptyAction(object sender , EventArgs e)
	{
		CoreData.gameState = CoreData.GameState.fuelEmpty;
		AudioManager.StopControlFxAudio();
	}

	private void energyChangedAction(object sender , EventArgs e)
	{
		// Only a recovery from fuelEmpty with positive energy resumes play; energy changes in any
		// other state leave the game state alone.
		if(CoreData.gameState == CoreData.GameState.fuelEmpty)
		{
			if(CoreData.CurrentLevel.energy > 0f)
			{
				CoreData.gameState = CoreData.GameState.gameRuning;
				AudioManager.StartControlFxAudio();
			}
		}
	}

    private void calculateTilt()
    {
        CarBlackBox.tilt = cabinTransform.rotation;
    }
    private void calculatePos()
	{
		CarBlackBox.cabinTransformPosition = cabinTransform.position;
	}

    private void calculateVectorMileage()
    {
        realVectorMileage = (float)System.Math.Sqrt(cabinTransform.position.x / METRIC_COEFF * cabinTransform.position.x / METRIC_COEFF
                                                   +cabinTransform.position.y / METRIC_COEFF * cabinTransform.position.y / METRIC_COEFF);
        if (System.Math.Abs(CoreData.CurrentLevel.mileageVector - realVectorMileage) > CarBlackBox.EPSILON)
            CoreData.CurrentLevel.mileageVector = realVectorMileage;
    }

    private void calculateAltitude()
    {
        altitude = cabinTransform.position.y / METRIC_COEFF;
        if (System.Math.Abs(CoreData.CurrentLevel.altitude - altitude) > CarBlackBox.EPSILON)
            CoreData.CurrentLevel.altitude = altitude;
    }

    /// <summary>
    /// Mileage is the cabin x in mileage units, capped at the level length except in Tournament
    /// mode. The level value only grows: while running it updates when the new value exceeds it by
    /// more than EPSILON, adding the gain to totalDistanceTravelled. Example: stored 50.0 and cabin
    /// x 101 give 50.5, adding 0.5 and firing MileageChangeAction(50.5); reversing changes nothing.
    /// </summary>
    private void calculateRealMileage()
    {
        float previousMileage = realMileage;

        realMileage = cabinTransform.position.x / METRIC_COEFF;

        if (CoreData.gameMode != CoreData.GameModes.Tournament &&
            realMileage >= CoreData.CurrentLevel.maxLevelLenght)
            realMileage = CoreData.CurrentLevel.maxLevelLenght;

        previousMileage = realMileage - previousMileage;
        if (System.Math.Abs(CoreData.CurrentLevel.mileage - realMileage) > CarBlackBox.EPSILON &&
            CoreData.CurrentLevel.mileage < realMileage &&
            CoreData.gameState == CoreData.GameState.gameRuning)
        {
            CoreData.CurrentLevel.totalDistanceTravelled += realMileage - CoreData.CurrentLevel.mileage;
            CoreData.CurrentLevel.mileage = realMileage;
            MileageChangeAction(realMileage);
        }
    }

    private void calculateRealTime()
    {
        // The integer cast truncates, so mileage below 100 is index 0, and timePointindexer
        // starting at -1 makes the first step record point 0. A jump across several hundreds
        // records one point, and a step with no enabled stopwatch still advances the index, so
        // that hundred gets no point.
        mileageIndexer = (int)(CoreData.CurrentLevel.mileage /100);
        if (timePointindexer < mileageIndexer)
        {
            timePointindexer = mileageIndexer;
            double timeInPoint = -1;
            if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
            {
                if (GlobalTimeCounter.IsRealStopwatchEnabled(LEVEL_STOPWATCH))
                {
                    timeInPoint = GlobalTimeCounter.GetTimeOfrealStopwatch(LEVEL_STOPWATCH);
                }
            }
            else if (GlobalTimeCounter.IsStopwatchEnabled(LEVEL_STOPWATCH))
            {
                timeInPoint = GlobalTimeCounter.GetTimeOfStopwatch(LEVEL_STOPWATCH);
            }
            if (timeInPoint >= 0)
            {
                Debug.Log("timeInPoint " + timeInPoint);
                CoreData.CurrentLevel.RealTimePoint.Add(timeInPoint);
                CoreData.CurrentLevel.RealTimePointWasChanged();
            }
		}
    }

    /// <summary>
    /// Speed is this step's displacement of the cabin snapshot in mileage units, divided by
    /// fixedDeltaTime and multiplied by 3.6 to turn metres per second into km/h. Example: 0.2 world
    /// units along x in a 0.02 s step is 0.1, so 5 per second and 18 km/h; the sign follows x only.
    /// speed then moves a fixedDeltaTime fraction toward exactSpeed, about 2% per step at 0.02 s.
    /// </summary>
    private void calculateSpeed()
    {
        float mileageX = cabinTransformPosition.x / METRIC_COEFF - previousMileageX;
        float mileageY = cabinTransformPosition.y / METRIC_COEFF - previousMileageY;
        float distance = (float)System.Math.Sqrt(mileageX * mileageX + mileageY * mileageY);
        float direction = mileageX < 0 ? -1 : 1;

        exactSpeed = (distance / Time.fixedDeltaTime) * 3.6f * direction;
        speed = Mathf.Lerp(speed, (float)System.Math.Round(exactSpeed, 5),
                           Time.fixedDeltaTime); //just for silly speedMeter

        previousMileageX = cabinTransformPosition.x / METRIC_COEFF;
        previousMileageY = cabinTransformPosition.y / METRIC_COEFF;
    }

    private void calculateSpeedVector()
    {
        speedVector = roverRigidbody2D.velocity;
    }
}
