using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace RC.SDK
{
    public class GameCenterManager :  BaseSDKManager
    {
        private const int maxTryOfAuthenticate = 10;
        private bool userIdLoaded = false;
        private bool signatureLoaded = false;

        private int tryOfAuthenticate = 0;

        private TORDATOR.GameCenterUserVerification GCVerificator;

        #region singleton

        private static GameCenterManager instanceCache;
        private GameCenterManager() {}
        public static GameCenterManager Instance
        {
            get {return instanceCache;}
        }

        public static bool WasInit
        {
            get
            {
                if ((Instance != null) && Instance.InitWasSuccess)
                    return true;
            
                return false;
            }
        }

        public static void Init(GameCenterManager instancePref)
        {
            if (instanceCache == null)
            {
                GameCenterManager inst = Instantiate(instancePref);
                instanceCache = inst;
                Instance.InitGameCenter();
            }
        }

        #endregion
        #region Methods public

        public void InitGameCenter()
        {
            Debug.Log("GameCenter init");
            DontDestroyOnLoad(gameObject);
            AuthenticateGC();
            
            GlobalTimeCounter.OnApplicationActive += onApplicationPause;

            GCVerificator = new TORDATOR.GameCenterUserVerification();

            GCVerificator.IdentityVerificationSignatureGeneratedIos += signatureGenerated;
            GlobalTimeCounter.AlarmActivate += alarmActivateAction;
        }

        private void OnDisable()
        {
            GlobalTimeCounter.OnApplicationActive -= onApplicationPause;
            InitWasSuccess = false;
        }

        public void AuthenticateGC()
        {
            if (tryOfAuthenticate <= maxTryOfAuthenticate)
            {
                Debug.Log("AuthenticateGC start");
            #if UNITY_ANDROID
                // recommended for debugging:
                PlayGamesPlatform.DebugLogEnabled = true;
                // Activate the Google Play Games platform
                PlayGamesPlatform.Activate();
            #endif
                Social.localUser.Authenticate(processAuthentication);

                Debug.Log("AuthenticateGC end");
                tryOfAuthenticate++;
                Debug.Log("Try authenticateGC is " + tryOfAuthenticate);
            }
        }

        public void SetBoardValue(double time, Level.Level.LevelName levelName)
        {
            setBoardValue(time, levelName);
        }

        public void SetAchievements(float value, CoreDataSocial.Achievements achievement)
        {
            setAchievements(value, achievement);
        }

        /// <summary>
        /// Открытие окна лидерборда
        /// </summary>
        public void OpenDefBoard()
        {
            Debug.Log("GameCenter ShowLeaderboardUI");
            Social.ShowLeaderboardUI();
        }

        /// <summary>
        /// Открытие окна достижений
        /// </summary>
        public void OpenAchievements()
        {
            Debug.Log("GameCenter ShowAchievementsUI");
            Social.ShowAchievementsUI();
        }

        public void OpenMainPage()
        {
        }

        public string GetUserName()
        {
            if (userIdLoaded)
            {
                Debug.Log("GameCenter returning user name");
                return Social.localUser.userName;
            }
            return string.Empty;
        }

        public string GetUserID()
        {
            if (userIdLoaded)
            {
                string res = Social.localUser.id;

                if (res.Length > 1)
                {
                    Debug.Log("GameCenter returning user id");
                    return "G:" + Social.localUser.id.Substring(1);
                }
            }
            return string.Empty;
        }

        #endregion
        #region Events and Callbacks

        private void onApplicationPause(int state)
        {
            if (state != 0)
            {
                InitWasSuccess = false;
                AuthenticateGC();
            }
        }

        private void alarmActivateAction(string alarmID)
        {
            if (alarmID.Equals("VerificationSignatureValidtime"))
            {
                signatureLoaded = false;
                if (userIdLoaded)
                {
                    GCVerificator.GenerateIdentityVerificationSignature();
                }
            }
        }

        private void signatureGenerated(bool success, string publicKeyUrl, string signatureBase64, string saltBase64, ulong timestamp)
        {
            Debug.Log("GameCenterManager.signatureGenerated: " +
                "status: " + success +
                    " publicKeyUrl: " + publicKeyUrl +
                    " timestamp: " + timestamp);

            if (success)
            {
                GameCenterSDK.PublicKeyUrl = publicKeyUrl;
                GameCenterSDK.SignatureBase64 = signatureBase64;
                GameCenterSDK.SaltBase64 = saltBase64;
                GameCenterSDK.Timestamp = timestamp;

                signatureLoaded = true;
                checkInitSuccess();

                GlobalTimeCounter.AddNewAlarm("VerificationSignatureValidtime",
                    TimerPresets.VerificationSignatureValidtime, false);
            }
            else
            {
                signatureLoaded = false;
            }
        }

        private void processAuthentication(bool success)
        {
            if (success)
            {
                Debug.Log("(661cd2) Connecting to GameCenter was successful");
                userIdLoaded = true;

                string sID = CoreDataSync.service_GCUserID;
                string oldsID = CoreDataSync.service_OldGCUserID;

                if (!oldsID.Equals(sID))
                {
                    signatureLoaded = false;
                    GlobalTimeCounter.DeleteAlarm("VerificationSignatureValidtime");
                    
                }

                if (GlobalTimeCounter.AlarmIsActive("VerificationSignatureValidtime") && !string.IsNullOrEmpty(GameCenterSDK.SignatureBase64))
                {
                    signatureLoaded = true;
                }
                else
                {
                    signatureLoaded = false;
                    GCVerificator.GenerateIdentityVerificationSignature();
                }


                checkInitSuccess();
                
                tryOfAuthenticate = 0;

                if (!oldsID.Equals(sID) && !oldsID.Equals(string.Empty))
                {
                    Analytics.Instance.LogEventUserInfo(GetUserName());
                }

                Social.LoadAchievements(doLoadAchievements);
            }
            else
            {
                Debug.LogError("(661cd2) Failed to authenticate");
            }
        }

        private void processReportScore(bool success)
        {
            Debug.Log(success ? "Report score to GameCenterLeaderboards was successful" : "Failed reporting score");
        }

        private void processReportAchievement(bool success)
        {
            Debug.Log(success ? "Report score to GameCenterLeaderboards was successful" : "Failed reporting score");
        }

        private void doLoadAchievements(IAchievement[] achievements)
        {
            for (int i = 0; i < achievements.Length; i++)
            {
            }
        }

        #endregion
        #region Methods private

        private long adaptationScore(double data)
        {
            data *= 1000.0;
            return (long)data;
        }

        private void checkInitSuccess()
        {
            if (userIdLoaded)
            {
                InitWasSuccess = true;
                GameCenterSDK.ConnectWasSuccess();
            }
        }
        
        private void setBoardValue(double time, Level.Level.LevelName levelName)
        {
            if (!userIdLoaded)
            {
                return;
            }
                            
            Debug.Log("Start setting board value: " + time + " to " + levelName);
            long score = adaptationScore(time);
            string boardName;
            if (CoreDataSocial.GameCenterLeaderboards.ContainsKey(levelName))
            {
                boardName = CoreDataSocial.GameCenterLeaderboards[levelName];
            }
            else
            {
                Debug.LogError("RC GameCenterManager: GameCenterLeaderboards not found board with name " + levelName);
                return;
            }

            Debug.Log("RC GameCenterManager: start reporting " + score + " board " + boardName);
            Social.ReportScore(score, boardName, processReportScore);
            Debug.Log("RC GameCenterManager: end reporting");
        }

        private void setAchievements(float value, CoreDataSocial.Achievements achievement)
        {
            if (!userIdLoaded)
            {
                return;
            }

            Debug.Log("(5d6ecd-0) Start setting achievement value: " + value + " to " + achievement);
           
            string achName;
            if (CoreDataSocial.GameCenterAchievements.ContainsKey(achievement))
            {
                achName = CoreDataSocial.GameCenterAchievements[achievement];
            }
            else
            {
                Debug.LogError("(5d6ecd-1) RC GameCenterManager: GameCenterAchievements not found achievement with name " + achievement);
                return;
            }

            Debug.Log("(5d6ecd-2) RC GameCenterManager: start reporting " + value + " achievement " + achName);
            Social.ReportProgress(achName, value, processReportAchievement);
            Analytics.Instance.LogEventAchievement(achievement);
            Debug.Log("(5d6ecd32) RC GameCenterManager: end reporting");
        }

        #endregion
    }
}
