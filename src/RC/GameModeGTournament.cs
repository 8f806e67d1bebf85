/*
 * Runs a tournament match mode driven by GumblerSDK. It loads a numbered additive scene and builds
 * the rover from a serialized construction string, or from a daily mission when that string is
 * empty. It reports score and time to the SDK at the start, on replay and at the end. Timing uses
 * a real-time stopwatch named LevelStopwatch, started in StartGame. Finish, LevelEnd, Configurate,
 * ToMainMenu and Restart each first move its reading into RealTimePoint and delete it, so the time
 * is captured once and later steps read the last entry.
 */
using System.Collections.Generic;
using RC.GumblerGame;
using UnityEngine;
using RC.Level;
using RC.CarElement;
using RC.UI;
using RC.DataItem;
using UnityEngine.SceneManagement;
using System.Linq;
using RC.SDK;

namespace RC
{
	/// <summary>
	/// Class to control Gumbler GTournament Event game mode. 
	/// Do not forget to match ID because it must match with btn ID in tk2d animation.
	/// </summary>
	public class GameModeGTournament : GameMode
	{

		public GameModeGTournament()
		{
		}

		/// <summary>
		/// Sprite ID given to the pause and main-menu buttons. Per the class note, it must match
		/// the button ID in the tk2d animation.
		/// </summary>
		private static readonly int BTN_BACK = 105;

		protected override void init ()
		{
			id = CoreData.GameModeId.GTournament;
			savable = false;
			headerSprite = SplashLevelEnded.HeaderType.challengeComplete;
			// Starts from a new, empty mode data object.
			data = new GameMode.DataOfGameMode();
		}

		public override void OnEnable ()
		{
			CoreDataOptions.EveryplayActive = false;
		}

		public override Dictionary<CoreDataShop.PartType, int> InitPartBtn()
		{
			// Hides the mass indicator and returns null, so no part-button counts are supplied.
			GameMode.Instance.RoverMassIndicator.gameObject.SetActive(false);
			return null;
		}

		public override AsyncOperation LoadLevel ()
		{
			// Tournament level IDs are offset by 7000, so levelID 7003 loads scene GTournament_3
			// additively.
			int index = CoreData.CurrentLevel.levelID - 7000;
			return SceneManager.LoadSceneAsync ("GTournament_"+ index, LoadSceneMode.Additive);
		}

		public override int GetPartLevel(CoreDataShop.PartType partType)
		{
			// Every part type reports level 5 in this mode.
			return 5;
		}

		public override string GetLocationName ()
		{
			return CoreData.CurrentLevel.levelID.ToString ();
		}

		public override int SetActivePointerOfPage (Dictionary<Level.Level.LevelName, int> nameLevelPerPosition, int pagesAreaObjectsPointer)
		{
			// Both branches return the number of active special events (0 when there are none).
			// The page arguments are not used.
			if (CoreData.ActiveSpecialEvents.Count != 0)
				return CoreData.ActiveSpecialEvents.Count;
			else
				return 0;
		}

		public override void InitConstructionZone (PartSlot[,] constructionZoneGM, System.Action<PartSlot> slotWasUpdated)
		{
			var roverDataModel = GameMode.Instance.RoverDataModel.
				GetComponent<RoverDataModel> ();

			var buildAreaUIView = GameMode.Instance.BuildAreaUIView.
				GetComponent<BuildAreaUIView> ();

			GameController gameController = GameMode.Instance.gameObject.GetComponent<GameController>();
			if (gameController != null)
			{
				gameController.BtnPause.btnFirstSpriteID = BTN_BACK;
				gameController.BtnMainMenu.btnFirstSpriteID = BTN_BACK;
				// The reset button and its price appear only when the SDK allows a replay.
				if (GumblerGameController.ReplayButtonAvalible)
				{
					gameController.BtnReset.gameObject.SetActive(true);
					gameController.RestartPriceMesh.gameObject.SetActive(true);
					gameController.RestartPriceMesh.setText(GumblerGameController.ReplayPrice);
				}
				else
				{
					gameController.BtnReset.gameObject.SetActive(false);
				}
			}
			// Nothing is built if either component is missing.
			if (roverDataModel != null && buildAreaUIView != null)
			{
				// The construction string separates rows with '#', cells with '|', and writes each
				// cell as 'partType:damage'. Only the first 5 rows and the first 10 cells of each
				// row are read, so it must hold at least that many. For example, the cell '3:0.5'
				// becomes part type 3 with damage 0.5.
				if (!GumblerGameController.RoverConstruction.Equals(string.Empty))
				{
					List<string> str = GumblerGameController.RoverConstruction.Split('#').ToList();

					for (int i = 0; i < 5; i++)
					{
						string[] strR = str[i].Split('|');
						for (int j = 0; j < 10; j++)
						{
							CoreDataShop.PartType tempPart = (CoreDataShop.PartType)System.Convert.ToInt32(strR[j].Split(':')[0]);
							// Damage is parsed with the invariant culture, so a '.' decimal
							// separator is read the same under every locale.
							float tempDamage = (float)System.Convert.ToDouble(strR[j].Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);

							CoreData.CarConstructor.PreloadedRoverZone[i, j] = new CoreData.CarConstructor.PartShortInfo(tempPart, tempDamage);
						}
					}

					// Clears DailyRoverZoneIsClear once the preloaded zone holds the parsed parts.
					CoreData.CarConstructor.DailyRoverZoneIsClear = false;
				}
				else
				{
					// With an empty construction string, the daily mission loader is called with
					// argument 2 instead.
					CoreDataLoader.LoadDailyMission(2);
				}

				initConstructionZoneByRoverZone(roverDataModel, buildAreaUIView, constructionZoneGM, slotWasUpdated);
			}
		}

		/// <summary>
		/// Reports a zero score and zero time as the ongoing result when a level starts.
		/// </summary>
		public static void GTournamenLevelStart()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary["scoreValue"] = "0";
			dictionary["scoreString"] = "0m";
			dictionary["timeValue"] = "0";
			dictionary["timeString"] = "0s";
			GumblerSDK.ReportOngoingMatchResultJson(dictionary);
		}
		public static void GTournamenLevelEnd()
		{
			// With no recorded time point, nothing is reported.
			if (CoreData.CurrentLevel.RealTimePoint.Count <= 0)
			{
				Debug.Log("GameModeGTournament.GTournamenLevelEnd return record time point < 0");
				return;
			}
			int lastIndex = CoreData.CurrentLevel.RealTimePoint.Count - 1;
			double linaTime = CoreData.CurrentLevel.RealTimePoint[lastIndex];
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// Score and time are sent in thousandths. Mileage 12.5 gives scoreValue 12500 and
			// scoreString '12.5m'. A last time of 4.2 s gives timeValue 4200 and timeString
			// '4.2s'. The long casts drop any remaining fraction.
			dictionary["scoreValue"] = ((long)(CoreData.CurrentLevel.mileage * 1000f)).ToString();
			dictionary["scoreString"] = CoreData.CurrentLevel.mileage.ToString() + "m";
			dictionary["timeValue"] = ((long)(linaTime * 1000d)).ToString();
			dictionary["timeString"] = linaTime.ToString() + "s";
			GumblerSDK.ReportMatchResultJson(dictionary);
		}

		public override void ChallengeMissionOnEnable ()
		{
			GameMode.Instance.SwitchObjectsTo (6);
			// Sizes the lock collider to cover the whole screen in world units. For example, zoom
			// 1, a width of 1024 px and 32 px per metre give a width of 32.
			GameMode.Instance.ChallengeMission.LockConstructZoneCollider.size = new Vector3 (
				CameraConfig.CameraZoomFactor * CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter,
				CameraConfig.CameraZoomFactor * CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter,
				1f);
			base.ChallengeMissionOnEnable ();
		}

		public override void ChallengeMissionOnDisable ()
		{
			base.ChallengeMissionOnDisable ();
		}

		private void carBroken(Part part)
		{
			CoreData.gameState = CoreData.GameState.fuelEmpty;
		}

		public override void TryRunGame ()
		{
			CoreData.gameState = CoreData.GameState.startGame;
		}

		public override void StartGame ()
		{
			// Starts the named stopwatch that the exit paths later read and delete, then reports
			// the zero result and logs the start together with the construction string.
			GlobalTimeCounter.AddRealStopwatch("LevelStopwatch");
			GTournamenLevelStart();
			Analytics.Instance.LogEventStartGumbler(CoreData.CurrentLevel.levelID, rover_construction:GumblerGameController.RoverConstruction);
		}
		
		public override void OnMileageChanged (ref float oldRecordMileage)
		{
		}

		public override void Restart ()
		{
			// Only a match the SDK marks as replayable is restarted. Otherwise the call does
			// nothing.
			GumblerMatch match = GumblerSDK.GetMatch();
			if (match != null)
			{
				if(match.getReplayable() == true)
				{
					SceneSwitcher.TurnOnCrossFadeElement();
					if(GlobalTimeCounter.IsRealStopwatchEnabled("LevelStopwatch") == true)
					{
						// Captures the run time first, so the replay report carries it.
						CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfrealStopwatch("LevelStopwatch"));
						GlobalTimeCounter.DeleteRealStopwatch("LevelStopwatch");
					}
					int lastIndex = CoreData.CurrentLevel.RealTimePoint.Count - 1;
					double linaTime = CoreData.CurrentLevel.RealTimePoint[lastIndex];
					Dictionary<string, string> dictionary = new Dictionary<string, string>();
					dictionary["scoreValue"] = ((long)(CoreData.CurrentLevel.mileage * 1000f)).ToString();
					dictionary["scoreString"] = CoreData.CurrentLevel.mileage.ToString() + "m";
					dictionary["timeValue"] = ((long)(linaTime * 1000d)).ToString();
					dictionary["timeString"] = linaTime.ToString() + "s";
					// Reports the result and asks for a replay, then stops recording and clears
					// the level and car stats for the next run.
					GumblerSDK.ReportMatchResultJsonAndReplay(dictionary);
					EveryplaySDK.StopRecording();
					CoreData.CurrentLevel.clearLevel();
					CarBlackBox.ClearAllStats();
				}
			}
		}

		public override void Pause ()
		{
		}
		
		public override void SplashLevelEndedClick ()
		{
			// The report uses the last recorded time point, not the live stopwatch, so it runs
			// before the stopwatch is deleted.
			GTournamenLevelEnd();
			CoreData.gameState = CoreData.GameState.mainMenu;
			GlobalTimeCounter.DeleteRealStopwatch("LevelStopwatch");
		}

		public override void Finish ()
		{
			// Finishing sets mileage to the full level length, so the reported score covers the
			// whole course.
			CoreData.CurrentLevel.mileage = CoreData.CurrentLevel.maxLevelLenght;
			if(GlobalTimeCounter.IsRealStopwatchEnabled("LevelStopwatch") == true)
			{
				CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfrealStopwatch("LevelStopwatch"));
				GlobalTimeCounter.DeleteRealStopwatch("LevelStopwatch");
			}
			Analytics.Instance.LogEventFinishGumbler(CoreData.CurrentLevel.levelID, CoreData.gameState, CoreData.CurrentLevel.mileage);
		}

		public override void ToMainMenu()
		{
			if(GlobalTimeCounter.IsRealStopwatchEnabled("LevelStopwatch") == true)
			{
				CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfrealStopwatch("LevelStopwatch"));
				GlobalTimeCounter.DeleteRealStopwatch("LevelStopwatch");
			}
			// The time is captured first, so the final report includes the run up to leaving.
			GTournamenLevelEnd();
		}

		public override void Configurate()
		{
			if(GlobalTimeCounter.IsRealStopwatchEnabled("LevelStopwatch") == true)
			{
				CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfrealStopwatch("LevelStopwatch"));
				GlobalTimeCounter.DeleteRealStopwatch("LevelStopwatch");
			}
			GameModeManager.EndLevelStruct endLevelStruct = GameMode.Instance.EndLevel;
			tk2dSprite FinishNewTimeRecord = endLevelStruct.FinishNewTimeRecord;
			ShadowTextMesh FinishBigTimeFrame = endLevelStruct.FinishBigTimeFrame;
			ShadowTextMesh FinishSmallTimeFrame = endLevelStruct.FinishSmallTimeFrame;
			Transform FinishRecordTimeTr = endLevelStruct.FinishRecordTimeTr;

			tk2dTextMesh FinishCompleteHint = endLevelStruct.FinishCompleteHint;
			FinishCompleteHint.gameObject.SetActive(false);
			FinishNewTimeRecord.gameObject.SetActive(false);
			FinishRecordTimeTr.gameObject.SetActive(true);
			FinishBigTimeFrame.gameObject.SetActive(true);
			FinishSmallTimeFrame.gameObject.SetActive(false);
			// Moves the time transform to a fixed height of -7.1 and keeps its x and z.
			FinishRecordTimeTr.localPosition = new Vector3(FinishRecordTimeTr.localPosition.x, -7.1f, FinishRecordTimeTr.localPosition.z);
			// The big time frame is filled only when a time exists. It shows the last point
			// through the TIME_N template.
			if (CoreData.CurrentLevel.RealTimePoint.Count > 0)
			{
				int lastIndex = CoreData.CurrentLevel.RealTimePoint.Count - 1;
				double linaTime = CoreData.CurrentLevel.RealTimePoint[lastIndex];
				FinishBigTimeFrame.setText(TextPresets.Get(TextPresets.TIME_N).Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(linaTime))
				                           , ColorPresets.NORMAL);
			}
		}

		public override void LevelEnd ()
		{
			if(GlobalTimeCounter.IsRealStopwatchEnabled("LevelStopwatch") == true)
			{
				CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfrealStopwatch("LevelStopwatch"));
				GlobalTimeCounter.DeleteRealStopwatch("LevelStopwatch");
			}
			// Logs the failed run with its game state and mileage after the time is captured.
			Analytics.Instance.LogEventFinishGumbler(CoreData.CurrentLevel.levelID, CoreData.gameState, CoreData.CurrentLevel.mileage);

			GameModeManager.EndLevelStruct endLevelStruct = GameMode.Instance.EndLevel;
			tk2dSprite FailNewTimeRecord = endLevelStruct.FailNewTimeRecord;
			ShadowTextMesh FailBigTimeFrame = endLevelStruct.FailBigTimeFrame;
			ShadowTextMesh FailSmallTimeFrame = endLevelStruct.FailSmallTimeFrame;
			Transform FailRecordTimeTr = endLevelStruct.FailRecordTimeTr;

			tk2dTextMesh FailCompleteHint = endLevelStruct.FailCompleteHint;
			FailCompleteHint.gameObject.SetActive(false);
			FailNewTimeRecord.gameObject.SetActive(false);
			FailRecordTimeTr.gameObject.SetActive(true);
			FailBigTimeFrame.gameObject.SetActive(true);
			FailSmallTimeFrame.gameObject.SetActive(false);
			if (CoreData.CurrentLevel.RealTimePoint.Count > 0)
			{
				int lastIndex = CoreData.CurrentLevel.RealTimePoint.Count - 1;
				double linaTime = CoreData.CurrentLevel.RealTimePoint[lastIndex];
				FailBigTimeFrame.setText(TextPresets.Get(TextPresets.TIME_N).Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(linaTime))
				                           , ColorPresets.NORMAL);
			}
		}

		public override void SplashLevelEndedSetUI (LevelEndedUIElements ui)
		{
			ui.NewRecordSprite.gameObject.SetActive (false);
			ui.CoinsTr.gameObject.SetActive(false);
			ui.CoinsMesh.setText (string.Empty);
			ui.SpecialObjTr = ui.RecordTimeTr;
			// The coin display is hidden and cleared, and the special object becomes the
			// record-time transform. Mileage is cut to whole metres, so 12.9 becomes 12.
			ui.StandartConfigure ((int)CoreData.CurrentLevel.mileage);
		}
	}
}
