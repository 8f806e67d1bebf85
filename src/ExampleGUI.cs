/*
 * Builds an on-screen test menu for the static Gumbler API with Unity's immediate-mode GUI, with
 * one button per call, and keeps a text log of what each call returned. Awake creates the SDK and
 * subscribes four event handlers. Start then checks for an already open match. Every handler and
 * button shares the row counter and debugText: it increments row, then inserts a numbered line at
 * the front, so the newest entry shows first. OnGUI redraws the whole menu on every GUI event,
 * scaled from a 480x720 layout to the current screen. Update quits the application when Escape is
 * pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ExampleGUI : MonoBehaviour
{

	/// <summary>
	/// Top-left aligned white text for the log box; it is built in Start, before OnGUI first uses
	/// it.
	/// </summary>
	GUIStyle myBoxStyle;
	/// <summary>
	/// Log text that grows without limit, because each entry is inserted at index 0 and nothing is
	/// ever removed.
	/// </summary>
	string debugText = string.Empty;
	/// <summary>
	/// Incremented just before each entry is added and written at the start of that entry, so a
	/// higher number means a later event.
	/// </summary>
	int row;

	/// <summary>
	/// Initial values are prompts for the user to overwrite; scoreInput must parse as an int before
	/// any report is sent.
	/// </summary>
	private string scoreInput = "Enter Score (int)";
	private string scoreInputString = "Enter Score (string)";
	private string reason = "Autoloss reason";

	/// <summary>
	/// Separate fields let the replay report buttons be tested with values that differ from the
	/// plain report buttons.
	/// </summary>
	private string scoreInputReplay = "Enter Score (int)";
	private string scoreInputStringReplay = "Enter Score (string)";
	private string reasonReplay = "Autoloss reason";

	/// <summary>
	/// Ratio of the real screen to the 480x720 layout, recomputed on every OnGUI call; on a
	/// 960x1440 screen it is (2, 2), so a 200-wide button draws 400 pixels wide.
	/// </summary>
	private Vector3 scale;
	private const float orgWidth = 480.0f;
	private const float orgHeight = 720.0f;

	void Awake()
    {
        // Awake runs before any Start, so the SDK exists and the handlers are subscribed before
        // Start queries the match.
        Gumbler.Create();
        Gumbler.isGumblerEnabledEvent += isGumblerEnabledEventHandler;
        Gumbler.openMatchEvent += openMatchEventHandler;
		Gumbler.updateBadgeNumberEvent += updateBadgeNumberHandler;
		Gumbler.customQueryEvent += customQueryEventHandler;
	}

	// Use this for initialization
	void Start () {
		myBoxStyle = new GUIStyle();
		myBoxStyle.alignment = TextAnchor.UpperLeft;
		myBoxStyle.normal.textColor = Color.white;

		// A match that is already open at startup is logged once; a null match logs nothing.
		GumblerMatch match = Gumbler.getMatch ();
		if (match != null) 
		{
			row++;
			debugText = debugText.Insert (0, row + "Started with match = " + match.getMatchId() + " \n");
		}
	}

	public void isGumblerEnabledEventHandler(bool isGumblerEanbled)
	{
		row++;
		debugText = debugText.Insert (0, row + "-isGumblerEnabledEventHandler = " + isGumblerEanbled + " \n");
	}

	public void openMatchEventHandler(GumblerMatch match)
	{
		row++;
		debugText = debugText.Insert (0, row + "-openMatchEventHandler = " + match.getMatchId()+ " \n");

		//Testing gumbler replays
		GumblerReplaySettings settings = match.getReplaySettings();
		// Replay settings can be null; the remaining replays and the cost are logged only when
		// settings exist, each as its own indented entry.
		if (settings != null) 
		{
			row++;
			debugText = debugText.Insert (0, row + "   replays-left = " + settings.getNumReplaysAfforded() + " \n");
			row++;
			debugText = debugText.Insert (0, row + "   replays-cost = " + settings.getFormattedCurrentStake() + " \n");
		}
	}

	public void updateBadgeNumberHandler(long badgeNumber)
	{
		row++;
		debugText = debugText.Insert(0, row + "-updateBadgeNumberHandler: " + badgeNumber +" \n");
	}

	public void customQueryEventHandler(Dictionary<string, string> dict)
	{
		// Also goes to the Unity console, so the callback is visible even when the on-screen log
		// is not.
		Debug.Log ("test customQueryEvent");
		row++;
		debugText = debugText.Insert(0, row + "-customQueryEventHandler: " + dict.ToString() + " \n");
	}

	void OnGUI () {

		// Screen.width is an int, but dividing by a float constant gives float division; 1080 /
		// 480 gives 2.25.
		scale.x = Screen.width/orgWidth; // calculate hor scale
		scale.y = Screen.height/orgHeight; // calculate vert scale
		// z stays 1 because a zero scale would make the GUI matrix non-invertible.
		scale.z = 1;
		// The matrix is saved here and restored at the end, so GUI drawn later by other scripts is
		// not scaled by this one.
		var svMat = GUI.matrix; // save current matrix
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

		// All rectangles are in layout units and are multiplied by scale when drawn; the buttons
		// stack in 20-unit steps starting at y = 40.
		GUI.Box (new Rect (10, 10, 620, 800), "Gumbler Test Menu");
		// GUI.Button is true only for the event in which the click completes, so each block runs
		// once per click even though OnGUI runs several times per frame.
		if (GUI.Button (new Rect (10, 40, 200, 20), "IsGumblerEnabled")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-IsGumblerEnabled = " + Gumbler.isGumblerEnabled() + "\n");
		}

		if (GUI.Button (new Rect (10, 60, 200, 20), "StartOrInstallGumbler")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-StartOrInstallGumbler called \n");
			// The call takes parameters as a string dictionary; here it holds one fixed
			// webapp_page entry.
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["webapp_page"] = "jam_1";
			Gumbler.startOrInstallGumbler (dict);
		}

		if (GUI.Button (new Rect (10, 80, 200, 20), "InstallGumbler")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-InstallGumbler called \n");
			Gumbler.installGumbler ();
		}

		if (GUI.Button (new Rect (10, 100, 200, 20), "HasGumblerInstalled")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-HasGumblerInstalled = " + Gumbler.hasGumblerInstalled() + "\n");
			Gumbler.hasGumblerInstalled ();
		}

		if (GUI.Button (new Rect (10, 120, 200, 20), "CreateChallenge")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-CreateChallenge called \n");
			Gumbler.createChallenge ();
		}

		if (GUI.Button (new Rect (10, 140, 200, 20), "ClearMatch")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-ClearMatch called \n");
			Gumbler.clearMatch ();
		}

		if (GUI.Button (new Rect (10, 160, 200, 20), "GetMatch")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-GetMatch called \n");
			GumblerMatch match = Gumbler.getMatch ();

			if (match != null) {
				row++;
				debugText = debugText.Insert (0, row + "-MatchObject: \n" + match.ToString ());
			} else {
				row++;
				debugText = debugText.Insert (0, row + "-MatchObject: NULL \n");
			}
		}

		if(GUI.Button (new Rect (10, 180, 200, 20), "IsGumblerGame"))
		{
			row++;
			debugText = debugText.Insert(0, row + "-IsGumblerGame = " + Gumbler.isGumblerGame() +"\n");
		}

		if(GUI.Button (new Rect (10, 200, 200, 20), "IsUpToDateVersion"))
		{
			row++;
			debugText = debugText.Insert(0, row + "-IsUpToDateVersionOfGumbler = " + Gumbler.isUpToDateVersionOfGumbler() +"\n");
		}

		// TextField returns the edited text; assigning it back is what keeps typed input from one
		// OnGUI call to the next.
		scoreInput = GUI.TextField (new Rect (10, 220, 200, 20), scoreInput);
		scoreInputString = GUI.TextField(new Rect(10, 240, 200, 20), scoreInputString);
		if(GUI.Button (new Rect (10, 260, 200, 20), "ReportMatchResult"))
		{
			int val = 0;
			// The initial prompt, any non-numeric text and any value outside the int range all
			// fail TryParse and only log a request for a valid score; "42" sends 42, with the
			// second field as the score text.
			if (int.TryParse (scoreInput, out val)) 
			{
				row++;
				debugText = debugText.Insert (0, row + "-ReportMatchResult called \n");
				Gumbler.reportMatchResult (val, scoreInputString);
			} 
			else 
			{
				row++;
				debugText = debugText.Insert (0, row + "-Please enter a valid score \n");
			}
		}

		reason = GUI.TextField (new Rect (10, 280, 200, 20), reason);
		if(GUI.Button (new Rect (10, 300, 200, 20), "ReportMatchResultAutoLoss"))
		{
			row++;
			debugText = debugText.Insert(0, row + "-reportMatchResultAutoLoss called \n");
			Gumbler.reportMatchResultAutoLoss (reason);
		}

		if(GUI.Button (new Rect (10, 320, 200, 20), "ReportOngoingMatchResult"))
		{
			int val = 0;
			if (int.TryParse (scoreInput, out val)) 
			{
				row++;
				debugText = debugText.Insert (0, row + "-ReportOngoingMatchResult called \n");
				// The third argument reuses the raw score text as a state label, for example
				// "GameState: 42".
				Gumbler.reportOngoingMatchResult (val, scoreInputString, "GameState: " + scoreInput);
			} 
			else 
			{
				row++;
				debugText = debugText.Insert (0, row + "-Please enter a valid score \n");
			}
		}

		if (GUI.Button (new Rect (10, 340, 200, 20), "hasOldMatchResult")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-hasOldMatchResult = " + Gumbler.hasOldMatchResult() + "\n");
		}

		if (GUI.Button (new Rect (10, 360, 200, 20), "getOldMatchResult")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-getOldMatchResult called \n");
			// A null result gets its own log line instead of being passed to ToString.
			GumblerMatchResult matchResult = Gumbler.getOldMatchResult ();

			if (matchResult != null) {
				row++;
				debugText = debugText.Insert (0, row + "-getOldMatchResult: \n" + matchResult.ToString ());
			} else {
				row++;
				debugText = debugText.Insert (0, row + "-matchResult: NULL \n");
			}
		}

		if (GUI.Button (new Rect (10, 380, 200, 20), "reportOldMatchResult")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-reportOldMatchResult called \n");
			Gumbler.reportOldMatchResult ();
		}

		if (GUI.Button (new Rect (10, 400, 200, 20), "sendEvent")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-GumblerEventLogger.sendEvent(GumblerEventLogger.GUMBLER_EVENT_INSTALL_MIDDLE_PAGE)\n");
			GumblerEventLogger.sendEvent(GumblerEventLogger.GUMBLER_EVENT_INSTALL_MIDDLE_PAGE);
		}

		if (GUI.Button (new Rect (10, 420, 200, 20), "getGumblerUnitySDKVersion")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-getGumblerUnitySDKVersion = " + Gumbler.getGumblerUnitySDKVersion() + "\n");
		}

		if (GUI.Button (new Rect (10, 440, 200, 20), "getGumblerSDKVersion")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-getGumblerSDKVersion = " + Gumbler.getGumblerSDKVersion() + "\n");
		}
		if (GUI.Button (new Rect (10, 460, 200, 20), "getBadgeNumber")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-getBadgeNumber = " + Gumbler.getBadgeNumber() + "\n");
		}

		if (GUI.Button (new Rect (10, 480, 200, 20), "customQuery")) 
		{
			row++;
			// This button logs nothing itself; only the row counter moves forward.
			Gumbler.customQuery (new Dictionary<string, string>{{"action", "test"}, {"data", "12"}});
		}

		if (GUI.Button (new Rect (10, 500, 200, 20), "preloadWebApp")) 
		{
			row++;
			debugText = debugText.Insert (0, row + "-preloadWebApp called");
			Gumbler.preloadWebApp ();
		}

		scoreInputReplay = GUI.TextField (new Rect (10, 520, 200, 20), scoreInputReplay);
		scoreInputStringReplay = GUI.TextField(new Rect(10, 540, 200, 20), scoreInputStringReplay);
		if(GUI.Button (new Rect (10, 560, 200, 20), "ReportMatchResultAndReplay"))
		{
			int val = 0;
			// Parses the replay field, not scoreInput, so the two report paths stay independent.
			if (int.TryParse (scoreInputReplay, out val)) 
			{
				row++;
				debugText = debugText.Insert (0, row + "-ReportMatchResultAndReplay called \n");
				Gumbler.reportMatchResultAndReplay (val, scoreInputStringReplay);
			} 
			else 
			{
				row++;
				debugText = debugText.Insert (0, row + "-Please enter a valid score \n");
			}
		}

		reasonReplay = GUI.TextField (new Rect (10, 580, 200, 20), reasonReplay);
		if(GUI.Button (new Rect (10, 600, 200, 20), "ReportMatchResultAutoLossAndReplay"))
		{
			row++;
			debugText = debugText.Insert(0, row + "-reportMatchResultAutoLossAndReplay called \n");
			Gumbler.reportMatchResultAutoLossAndReplay (reasonReplay);
		}

		if(GUI.Button (new Rect (10, 620, 200, 20), "ReportMatchResult JSON"))
		{
			row++;
			debugText = debugText.Insert(0, row + "-reportMatchResultJson called \n");
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict ["scoreValue"] = "100";
			dict ["scoreString"] = "100 points";
			// Every value goes in as a string, including a second score that is larger than the
			// int range.
			dict ["secondScoreValue"] = "93209302932";
			Gumbler.reportMatchResultJson (dict);
		}

		// Drawn last, while the scaled matrix is still active, so the log scales together with the
		// buttons.
		GUI.Box(new Rect(220, 40, 600, 300), "Log: \n" + debugText, myBoxStyle);

		GUI.matrix = svMat; // restore matrix
	}

	void Update()
	{
		// Checked every frame in Update, apart from the GUI event loop.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit ();
		}
	}
}
