/*
 * Runs the daily challenge version of the daily game mode. A run starts only while attempts
 * remain. Each finish spends one attempt and raises a saved finish counter. On the end screen the
 * mode pays the fixed coin and spin reward, sets the restart alarm and moves on to the next
 * challenge index. The finish counter lives in a static cache shared by every instance, is loaded
 * from PlayerPrefs on first read and is written back on every set.
 */
using UnityEngine;
using RC.Level;
using RC.CarElement;
using RC.UI;
using RC.DataItem;
using RC.SDK;

namespace RC
{
	public class GameModeDailyChallenges : GameModeDaily
	{
		public GameModeDailyChallenges ()
		{
		}

		/// <summary>
		/// -1 means the cache has not been loaded yet. The first get reads PlayerPrefs (default 0),
		/// and later gets reuse the cached value.
		/// </summary>
		static int countOfFinishCache = -1;
		public int countOfFinish {
			get {
				if (countOfFinishCache < 0) {
					Debug.Log ("(459433-0) get countOfFinishCache. Load value");
					countOfFinishCache = PlayerPrefs.GetInt ("CountOfFinishOfDaily", 0);
				}

				Debug.Log ("(459433-1) get countOfFinishCache:" + countOfFinishCache);
				return countOfFinishCache;
			}

			// Each set updates the cache and PlayerPrefs together. Once the count is 28 or more,
			// every further set reports the achievement as 100 percent again.
			set {
				Debug.Log ("(459433-2) set countOfFinishCache:" + value);
				countOfFinishCache = value;
				PlayerPrefs.SetInt ("CountOfFinishOfDaily", value);
				
				if(countOfFinishCache >= 28)
				{
					GameCenterSDK.
						SetAchievements (100f,
						                 CoreDataSocial.Achievements.ShortMonth);
				}
			}
		}
		
		protected override void init ()
		{
			id = CoreData.GameModeId.Dailychallenge;
			headerSprite = SplashLevelEnded.HeaderType.challengeComplete;
			savable = false;
			// Both fields refer to the same challenge data object, taken from the Moon mode.
			challengeData = CoreData.GameModes.Moon.ChallengeData;
			data = challengeData;
		}

		public override void ChallengeMissionOnEnable()
		{
            base.ChallengeMissionOnEnable();
			GameModeManager.ChallengeMissionStruct missionStruct = GameMode.Instance.ChallengeMission;

			string bonus = "^CFFE702FF" 
				+ TextPresets.Get(TextPresets.REWARD) + " " 
				+ ChallengeData.REWARD_DAILY_CHALLENGE_COINS.ToString()
					+ "^cFFFF" + TextPresets.COINS + "  "
					+ "^CFFE702FF" + ChallengeData.REWARD_DAILY_CHALLENGE_SPIN.ToString()
					+ "^cFFFF" + TextPresets.SPIN;


			missionStruct.RewardMesh.gameObject.SetActive (true);
			missionStruct.RewardMesh.setText(bonus);

			// The NUM placeholder in the CHALLENGE_N template is replaced with ChallengeId, so
			// ChallengeId 3 puts 3 in its place.
			string day = TextPresets.Get (TextPresets.CHALLENGE_N).Replace (TextPresets.NUM, ChallengeId.ToString());
			missionStruct.DayMesh.setText(day);
		}
	
		public override void TryRunGame()
		{
			// With no attempts left, the game state is not changed and only the out-of-lives
			// message appears.
			if (Data.Attempts == 0)
			{
				NoDailyLivesMessage.instance.ShowMessage();
				return;
			}
			CoreData.gameState = CoreData.GameState.startGame;
		}

		public override void StartGame(){
		}

		public override void Finish()
		{
			// Spends one attempt and raises the saved counter through its setter, which may report
			// the achievement, before DailyFinish runs.
			Data.Attempts--;
			countOfFinish ++;
			DailyFinish ();
		}

		public override void Configurate()
		{
			GameModeManager.EndLevelStruct endLevelStruct = GameMode.Instance.EndLevel;
			tk2dSprite FinishNewTimeRecord = endLevelStruct.FinishNewTimeRecord;
			ShadowTextMesh FinishSmallTimeFrame = endLevelStruct.FinishSmallTimeFrame;
			ShadowTextMesh FinishBigTimeFrame = endLevelStruct.FinishBigTimeFrame;
			Transform FinishRecordTimeTr = endLevelStruct.FinishRecordTimeTr;
			
			tk2dTextMesh FinishCompleteHint = endLevelStruct.FinishCompleteHint;
			FinishNewTimeRecord.gameObject.SetActive(false);
			FinishRecordTimeTr.gameObject.SetActive(true);
			FinishBigTimeFrame.gameObject.SetActive(false);
			FinishSmallTimeFrame.gameObject.SetActive(false);
			FinishCompleteHint.gameObject.SetActive(true);

			FinishCompleteHint.inlineStyling = true;
			FinishCompleteHint.color = ColorPresets.NORMAL;
			string text =  "^CFFE702FF" 
				+ TextPresets.Get(TextPresets.BONUS) + " " 
					+ ChallengeData.REWARD_DAILY_CHALLENGE_COINS.ToString()
					+ "^cFFFF" + TextPresets.COINS + "  "
					+ "^CFFE702FF" + ChallengeData.REWARD_DAILY_CHALLENGE_SPIN.ToString()
					+ "^cFFFF" + TextPresets.SPIN;
			FinishCompleteHint.text = text;
			FinishCompleteHint.Commit ();
			SplashController.Instance.splashFinish.needEnableHintAnimation = true;
			
			// The balance change is logged with the coin balance read before the reward is added
			// to the current level.
			Analytics.
				Instance.
				LogEventBalanceChange (
					Currency.CurrencyManager.REASON_OF_CHANGE.level_complete_coins, 
					ChallengeData.REWARD_DAILY_CHALLENGE_COINS, 
					Currency.CurrencyManager.GetCurrency(Currency.CurrencyType.COINS).Balance);
			CoreData.CurrentLevel.addCoin(ChallengeData.REWARD_DAILY_CHALLENGE_COINS);
			CoreData.SpinsAvailable += ChallengeData.REWARD_DAILY_CHALLENGE_SPIN;

			// Sets the named restart alarm for the preset time, advances to the next challenge,
			// then removes the stored random index key.
			float restartTime = TimerPresets.RestartNewDailyTime;
			GlobalTimeCounter.AddNewAlarm("DailyChallengeTimer",restartTime, true);
			ChallengeData.MoveIndexDailyChallange();
			PlayerPrefs.DeleteKey("DailyChallengeRandomIndex");
		}
	} 
}
