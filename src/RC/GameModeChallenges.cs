/*
 * Game mode for numbered challenge levels. ChallengeMissionOnEnable works out the coin reward for
 * the current ChallengeId from its tier and saved status, doubles it during a daily double-count
 * event and fills the mission panel. Configurate reads that reward to set the finish hint and
 * credit coins, so it relies on the mission panel having been enabled first. Finish marks the
 * level completed. The static helpers let subclasses count levels by probing streamed scene names
 * and load saved statuses from PlayerPrefs, while ChallengeData and ChallengeName return null here
 * for subclasses to supply.
 */
using System;
using RC;
using RC.Currency;
using RC.DataItem;
using RC.MiniGame;
using RC.SDK;
using RC.UI;
using UnityEngine;

namespace RC
{
		public class GameModeChallenges : GameMode
		{
				private int challengeId = 0;

				public int ChallengeId
				{
						get{ return challengeId; }
						// Keeps ids one-based: with 30 levels, 0 becomes 1 and 45 becomes 30.
						// Until it is first set, the getter returns 0.
						set{ challengeId = Mathf.Clamp(value, 1 , ChallengeData.LevelsStatus.Length); }
				}
				
				/// <summary>
				/// Coins for the current challenge, written by ChallengeMissionOnEnable and read by
				/// Configurate.
				/// </summary>
				protected int reward = 0;

				public virtual ChallengeData ChallengeData
				{
						get { return null; }
				}

				public int Reward 
				{
						get { return reward; }
				}

				public virtual string ChallengeName
				{
						get{ return null; }
				}

				#region implemented abstract members of GameMode

				public override bool CanChangeCockpit {
						get {
								return false;
						}
				}

				public override string GetLocationName ()
				{
						return ChallengeId.ToString();
				}

				public override void OnMileageChanged (ref float oldRecordMileage)
				{
				}

				public override void ChallengeMissionOnEnable (){
						GameModeManager.ChallengeMissionStruct challengeMission = GameMode.Instance.ChallengeMission;
						
						string task = TextPresets.Get(TextPresets.COMPLETE_A_COURSE);
						challengeMission.TaskMesh.setText(task);
						
						// LevelsStatus is zero-based, hence the -1. A level already completed pays
						// nothing again.
						if(ChallengeData.LevelsStatus[ChallengeId - 1] == ChallengeData.ChallengeStatus.COMPLETED)
						{
								reward = 0;
						}
						else
						{
								// Ten challenges share a tier: ids 1–10 give tier 1, 11–20 tier 2;
								// id 23 gives (22 / 10) + 1 = 3.
								int tierPerNum = (ChallengeId - 1) / 10;
								reward = ChallengeData.GetPriceOfTier(tierPerNum + 1);
						}

						// Only an event with the Daily target and the DoubleCount type doubles the
						// reward; a zero reward stays zero.
						if (GameEventsData.SomeGameEventIsActive) {
								GameEvent gameEvent = GameEventsData.ActiveGameEvent;
								if (gameEvent.CurrentEventTarget == GameEvent.EventTarget.Daily && gameEvent.CurrentEventType == GameEvent.EventType.DoubleCount) {
										reward *= 2;
								}
						}
						
						// A zero reward hides the reward text instead of showing 0 coins.
						if(reward == 0) {
								challengeMission.RewardMesh.gameObject.SetActive(false);
						} else {		
								string rewardText = "^CFFE702FF" + TextPresets.Get(TextPresets.REWARD) + " " + reward.ToString() + "^cFFFF" + TextPresets.COINS;
								challengeMission.RewardMesh.setText(rewardText);
						}
						
						string dayText = TextPresets.Get(TextPresets.CHALLENGE_N).Replace(TextPresets.NUM, ChallengeId.ToString());
						challengeMission.DayMesh.setText(dayText);
				}
				
				public override void ChallengeMissionUpdate()
				{
				}

				public override void ChallengeMissionOnDisable(){
				}

				public override void Finish ()
				{
						// Converts the one-based id to the zero-based status index.
						ChallengeData.SetStatusOfLevel(ChallengeId - 1, ChallengeData.ChallengeStatus.COMPLETED);
				}

				public override void Configurate ()
				{
						GameModeManager.EndLevelStruct endLevel = GameMode.Instance.EndLevel;
						tk2dSprite Finish_newTimeRecord = endLevel.FinishNewTimeRecord;
						ShadowTextMesh Finish_smallTimeFrame = endLevel.FinishSmallTimeFrame;
						ShadowTextMesh Finish_bigTimeFrame = endLevel.FinishBigTimeFrame;
						Transform Finish_recordTimeTr = endLevel.FinishRecordTimeTr;
						tk2dTextMesh Finish_completeHint = endLevel.FinishCompleteHint;
						
						Finish_newTimeRecord.gameObject.SetActive(false);
						Finish_recordTimeTr.gameObject.SetActive(true);
						
						Finish_bigTimeFrame.gameObject.SetActive(false);
						Finish_smallTimeFrame.gameObject.SetActive(false);
						
						// With no reward the hint is hidden and SplashFinish is told to skip its
						// hint animation; otherwise the text is set, committed and that animation
						// enabled.
						if(reward == 0) {
								Finish_completeHint.gameObject.SetActive(false);
								SplashController.Instance.splashFinish.needEnableHintAnimation = false;
						} else {
								Finish_completeHint.inlineStyling = true;
								Finish_completeHint.color = ColorPresets.NORMAL;
								
								string rewardText = "^CFFE702FF" + TextPresets.Get(TextPresets.BONUS) + " " + reward.ToString() + " ^cFFFF" + TextPresets.COINS;
								Finish_completeHint.text = rewardText;
								Finish_completeHint.Commit();
								
								SplashController.Instance.splashFinish.needEnableHintAnimation = true;
						}

						// Logs the reward with the currency's current coin balance; the coins are
						// then added to the level's total.
						Analytics.Instance.LogEventBalanceChange(CurrencyManager.REASON_OF_CHANGE.level_complete_coins, reward, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);

						// Add coins
						CoreData.CurrentLevel.addCoin(reward);
				}

				public override void FailureReason (tk2dTextMesh failureReason, tk2dTextMesh freeCoins)
				{
						// Integer Random.Range excludes its upper bound, so any index of the hint
						// list can be chosen.
						failureReason.text = TextPresets.Get(TextPresets.HintForEndLevel_DailyChallenge[UnityEngine.Random.Range(0, TextPresets.HintForEndLevel_DailyChallenge.Count)]);
						freeCoins.text = string.Empty;
				}

				public override void SplashLevelEndedSetUI (UI.LevelEndedUIElements ui)
				{
						// Daily challenge
						ui.NewRecordSprite.gameObject.SetActive(false);
						ui.CoinsMesh.setText("+" + TextFormatter.FormatNumber(CoreData.CurrentLevel.Coin));
						// SplashFinish scales SpecialObjTr in during its animation, so here the
						// record block is the element shown.
						ui.SpecialObjTr = ui.RecordTr;
						ui.StandartConfigure((int)CoreData.CurrentLevel.mileage);
				}

				public override void SplashLevelEndedClick ()
				{
						// After a finished challenge the click returns to the main menu; in every
						// other state it restarts the level.
						if (CoreData.gameState == CoreData.GameState.finish)
						{
								CoreData.gameState = CoreData.GameState.mainMenu;
						}
						else
						{
								CoreData.gameState = CoreData.GameState.restart;
						}
				}
				
				public override void KiipOnSplashFinish(string splashName)
				{
						KiipSDK.SaveMoment(KiipSDK.daily_challenge_complete, splashName);
				}

				public override string GetLevelNameForShareVideo (int levelId) {
						// Uses ChallengeId, not levelId, for the day number.
						return TextPresets.Get(TextPresets.DAY_N).Replace(TextPresets.NUM, ChallengeId.ToString());
				}
				#endregion


				/// <summary>
				/// Returns countOfLevels statuses, all LOCKED unless saved otherwise. The saved
				/// string holds zero-based "index:status" pairs split by ';', so "0:2;3:1" sets
				/// entry 0 to enum value 2 and entry 3 to 1. Empty segments, such as after a
				/// trailing ';', are skipped, and out-of-range indices are logged and skipped.
				/// </summary>
				protected static ChallengeData.ChallengeStatus[] challengeLevelsStatusLoaded(string key, int countOfLevels)
				{
						Debug.Log("Number of  levels is " + countOfLevels);

						ChallengeData.ChallengeStatus[] levelsStatus = new ChallengeData.ChallengeStatus[countOfLevels];

						for (int i = 0; i < countOfLevels; i++)
						{
								levelsStatus[i] = ChallengeData.ChallengeStatus.LOCKED;
						}

						// A missing key and an empty saved string both leave every level LOCKED.
						string savedStatuses = PlayerPrefs.GetString(key, null);

						if (savedStatuses != null && !savedStatuses.Equals(string.Empty))
						{
								string[] statuses = savedStatuses.Split(';');

								foreach (var curStatus in statuses)
								{
										if (curStatus.Equals(string.Empty))
										{
												continue;
										}

										string[] curData = curStatus.Split(':');
										int day = Convert.ToInt32(curData[0]);
										int status = Convert.ToInt32(curData[1]);

										if (day < 0 || day >= countOfLevels)
										{
												Debug.LogError("level whith index " + day + " dont exist");
												continue;
										}

										levelsStatus[day] = (ChallengeData.ChallengeStatus)status;

								}

						}

						return levelsStatus;
				}

				/// <summary>
				/// Tries scene names prefix1, prefix2 and so on until one cannot be loaded, then
				/// steps back one: with prefix1 to prefix12 present the loop stops at 13 and
				/// returns 12; with none it returns 0.
				/// </summary>
				protected static int coutnOfChallengeLevels(string challengePrefix)
				{
						int ret;
						for (ret = 1; Application.CanStreamedLevelBeLoaded(challengePrefix + ret); ret++)
								;
						ret -= 1;
						return ret;
				}
		}
}
