/*
 * Keeps the player's profile in step with a remote sync server and also fetches tournament and
 * ticker data, through one Unity object that Init creates and that survives scene loads. A profile
 * check posts the last sync id, device id and user id. The server's status reply then picks the
 * next step: "sync" posts the local profile, and "merge" posts it with the GameCenterSDK signature
 * fields and applies the profile the server sends back. The sending methods and the response
 * callbacks share the flags syncIsActive, profileCanSynchronized, profile_synchronization and
 * gameWasBlocked, and exceptionSyncAction switches syncing off until ForceSync or InitSyncManager
 * reads IsSyncEnabled again. Each callback first detaches the handlers it was attached with. When
 * the signed-in user id differs from the stored one, the current data is saved to a PlayerPrefs
 * slot and the new user's slot, if there is one, is applied.
 */
using RC.DataItem;
using RC.SDK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RC
{

    /// <summary>
    /// InitWasSuccess is set at the end of InitSyncManager and cleared in OnDisable; together with
    /// instanceCache it decides WasInit, and WasInit gates every static entry point.
    /// </summary>
    public class SyncManager : BaseSDKManager
    {
        /// <summary>
        /// Base that "profile_merge" and "profile_sync" are appended to; the other endpoints in
        /// this class are written out as full strings.
        /// </summary>
        public const string SYNC_SERVER = "https://sync.example/android/";

        /// <summary>
        /// Seconds that must pass after lastSyncTime before SendDataToServer posts again: a gap of
        /// 90 seconds is skipped, a gap of 121 seconds is sent.
        /// </summary>
        private const float syncPeriod = 120f;

        public const int IS_SYNC_ENABLED_DEFAULT = 1;

        /// <summary>
        /// Instances come only from Instantiate in Init, which clones a prefab, not from new.
        /// </summary>
        private SyncManager() { }

        /// <summary>
        /// Set only when a sync or merge response succeeds; until then it holds default(DateTime),
        /// so the first time check in SendDataToServer always passes.
        /// </summary>
        private DateTime lastSyncTime;

        /// <summary>
        /// Written only from the check response's status field; a status that is neither "sync" nor
        /// "merge" leaves the value from the previous check in force.
        /// </summary>
        private SyncState syncState = SyncState.None;
        private enum SyncState
        {
            None = 0,
            Sync = 2,
            Merge = 4,
        }

        /// <summary>
        /// True only after a successful sync or merge response; cleared on a profile switch and by
        /// exceptionSyncAction; SendDataToServer sends nothing while it is false.
        /// </summary>
        private bool profile_synchronization;

        /// <summary>
        /// Copied from IsSyncEnabled by InitSyncManager and ForceSync and cleared by
        /// exceptionSyncAction; the check, sync and merge callbacks drop their response when it is
        /// false.
        /// </summary>
        private bool profileCanSynchronized;

        /// <summary>
        /// Makes blockingTheGame and unblockingTheGame idempotent, so the splash and the scene 0
        /// reload happen at most once for each block.
        /// </summary>
        private bool gameWasBlocked;

        /// <summary>
        /// Stops overlapping profile requests: set before a check, merge or sync post and cleared
        /// again in that post's success or error callback.
        /// </summary>
        private bool syncIsActive;

        /// <summary>
        /// Stays set after OnDisable, so Init never builds a second instance.
        /// </summary>
        private static SyncManager instanceCache;

        #region Access Object

        /// <summary>
        /// Instance for work with SyncManager without MonoBehaviour
        /// </summary>
        public static SyncManager Instance
        {
            get
            {
                return instanceCache;
            }
        }

        /// <summary>
        /// SyncManager was init true or false
        /// </summary>
        public static bool WasInit
        {
            // True only when an instance exists and its InitWasSuccess is set; after OnDisable it
            // is false again even though the instance remains.
            get
            {
                if (Instance != null)
                {
                    if (Instance.InitWasSuccess)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The events start as empty delegates, so invoking them is safe with no subscriber; the
        /// ticker callbacks rely on this because they invoke without a null check.
        /// </summary>
        public static System.Action TournamentDataLoaded = delegate { };
        public static System.Action TournamentDataLoadFailed = delegate { };

        public static System.Action TickerDataLoaded = delegate { };
        public static System.Action TickerDataLoadFailed = delegate { };

        #endregion

        #region ACCESS STATIC METHODS

        /// <summary>
        /// Init SyncManager from prefab on MenuScene
        /// </summary>
        /// <param name="syncManager">SyncManager Object</param>
        public static void Init(SyncManager syncManager)
        {
            // Only the first call has any effect; later calls are ignored, even with a different
            // prefab.
            if (instanceCache == null)
            {
                // The clone, not the passed prefab, becomes the shared instance, and instanceCache
                // is set before InitSyncManager runs.
                SyncManager spawner = Instantiate<SyncManager>(syncManager);
                instanceCache = spawner;
                Instance.InitSyncManager();
            }
        }

        /// <summary>
        /// Like the other static entry points, this does nothing before init succeeds or after
        /// OnDisable.
        /// </summary>
        public static void SendDataToSrv()
        {
            if (WasInit)
            {
                Instance.SendDataToServer();
            }
        }

        public static void StartForceSync()
        {
            if (WasInit)
            {
                Instance.ForceSync();
            }
        }

        /// <summary>
        /// Send GameCenter and result data on server for tournament roster
        /// </summary>
        /// <param name="GameCenterName">Current GameCenter user</param>
        /// <param name="mileage">Game result</param>
        public static void SendTournamentData(string GameCenterName, string GameCenterID, int mileage, string rover)
        {
            if (WasInit)
            {
                Instance.SendTrnData(GameCenterName, GameCenterID, mileage, rover);
            }
        }

        /// <summary>
        /// Get data on tournament (serveride time, seed, TOP10 users)
        /// </summary>
        public static void GetTournamentData()
        {
            if (WasInit)
            {
                Instance.GetTrnData();
            }
        }

        public static void SendJackpotEvent()
        {
            // Also needs GameCenterManager initialised, because the user name sent comes from it.
            if (WasInit && GameCenterManager.WasInit)
            {
                string userName = GameCenterManager.Instance.GetUserName();
                Instance.SndJackpotEvent(userName);
            }
        }

        public static void SendBigfootEvent()
        {
            if (WasInit && GameCenterManager.WasInit)
            {
                string userName = GameCenterManager.Instance.GetUserName();
                Instance.SndBigfootEvent(userName);
            }
        }

        public static void GetTickerData()
        {
            if (WasInit)
            {
                Instance.GetTckrData();
            }
        }

        /// <summary>
        /// Holds -1 until the first read; it is passed by ref to RC2Utill.GetBool, and the setter
        /// stores whatever RC2Utill.SetBool returns.
        /// </summary>
        private static int isSyncEnabledCache = -1;
        public static bool IsSyncEnabled
        {
            get
            {
                bool value = TORDATOR.RC2Utill.GetBool("isSyncEnabled", IS_SYNC_ENABLED_DEFAULT , ref isSyncEnabledCache);
                return value;
            }
            set
            {
                isSyncEnabledCache = TORDATOR.RC2Utill.SetBool("isSyncEnabled", value);
            }
        }
        #endregion

        #region Main Methods

        /// <summary>
        /// Init SyncManager after successful creation
        /// </summary>
        public void InitSyncManager()
        {
            // The order matters: the flags are reset before profileCheck, profileCheck reads
            // profileCanSynchronized, and InitWasSuccess becomes true only after that first check.
            Debug.Log("SyncManager.InitSyncManager: SyncManager init");
            syncIsActive = false;
            // Must be read before profileCheck, which returns right after the profile-switch step
            // when this is false.
            profileCanSynchronized = IsSyncEnabled;
            profileCheck();
            // Keeps this object and its event subscriptions alive across the scene 0 reload that
            // unblockingTheGame performs.
            DontDestroyOnLoad(gameObject);
            InitWasSuccess = true;
            // A later connection runs profileCheck again through GCWasConnected; OnDisable removes
            // this handler.
            GameCenterSDK.ConnectWasSuccess += GCWasConnected;
        }

        /// <summary>
        /// Undoes exceptionSyncAction's profileCanSynchronized = false when the setting allows it,
        /// then starts a new check. profile_synchronization stays as it is until a sync or merge
        /// response succeeds.
        /// </summary>
        public void ForceSync()
        {
            profileCanSynchronized = IsSyncEnabled;
            profileCheck();
        }

        public void SendDataToServer()
        {
            // Returns while any profile request is in flight, so each sync reply is handled once.
            if (syncIsActive)
            {
                Debug.LogWarning("SyncManager.SendDataToServer sync already active");
                return;
            }
            Debug.Log("RSyncManager.SendDataToServer " +
                        "DateTime.UtcNow: " + DateTime.UtcNow +
                        " lastSyncTime: " + lastSyncTime +
                        " profile_synchronization: " + profile_synchronization);
            // Both conditions must hold. For example, with lastSyncTime at 10:00:00 a call at
            // 10:01:30 (90 s) is skipped and a call at 10:02:01 (121 s) sends.
            if (profile_synchronization && (DateTime.UtcNow - lastSyncTime).TotalSeconds > syncPeriod)
            {
                Debug.Log("SyncManager.SendDataToServer: start sending data to server");
                // The private sendDataToServer sets syncIsActive and shows the sync screen before
                // posting.
                sendDataToServer();
            }
            else
            {
                Debug.Log("SyncManager.SendDataToServer: data not sending");
            }
        }

        public void SendTrnData(string GameCenterName, string GameCenterID, int mileage, string rover)
        {
            // The local Old* tournament values are updated before the post and whatever the server
            // answers: OldSeed becomes 0, OldRecord the mileage, and OldRecordSeed the current
            // Seed.
            CoreDataSocial.Tournament.OldSeed = 0;
            CoreDataSocial.Tournament.OldRecord = mileage;
            CoreDataSocial.Tournament.OldRecordSeed = CoreDataSocial.Tournament.Seed;
            string url = "https://sync.example/android/tournament_result";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("locale", CoreDataSync.service_Country);
            dictionary.Add("name", GameCenterName);
            dictionary.Add("gc_id", GameCenterID);
            dictionary.Add("result", mileage.ToString());
            dictionary.Add("tournament_int_seed", CoreDataSocial.Tournament.Seed.ToString());
            dictionary.Add("rover", rover);
            dictionary.Add("user_id", CoreDataSync.service_GCUserID);
            dictionary.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            dictionary.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            dictionary.Add("salt_base_64", GameCenterSDK.SaltBase64);
            dictionary.Add("timestamp", GameCenterSDK.Timestamp.ToString());
            // The returned WWWPost is not kept and no handler is attached, so the reply to this
            // post is never read.
            WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
        }

        public void GetTrnData()
        {
            // Stays false until the success callback runs; the error callback leaves it as it is.
            CoreDataSocial.Tournament.isDataLoaded = false;
            Debug.Log("SyncManager.GetTrnData GameCenterManager was init");
            string url = "https://sync.example/android/tournament";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("locale", CoreDataSync.service_Country);
            // Without an initialised GameCenterManager only the locale is sent, and the position
            // fields are skipped later as well.
            if (GameCenterManager.WasInit)
            {
                dictionary.Add("gc_id", GameCenterManager.Instance.GetUserID());
            }
            WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
            // Both handlers are attached, and whichever runs detaches both.
            wWWPost.WWWResponse += wwwResponseCallbackTournamentData;
            wWWPost.WWWResponseWithError += wwwResponseErrorCallbackTournamentData;
        }

        /// <summary>
        /// Only an error handler is attached, and it only detaches itself; a successful reply is
        /// not read.
        /// </summary>
        public void SndJackpotEvent(string GameCenterName)
        {
            string url = "https://sync.example/android/jackpot";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("name", GameCenterName);
            dictionary.Add("user_id", CoreDataSync.service_GCUserID);
            dictionary.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            dictionary.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            dictionary.Add("salt_base_64", GameCenterSDK.SaltBase64);
            dictionary.Add("timestamp", GameCenterSDK.Timestamp.ToString());
            WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
            wWWPost.WWWResponseWithError += wwwResponseErrorCallbackJeckpotData;
        }

        public void SndBigfootEvent(string GameCenterName)
        {
            string url = "https://sync.example/android/bigfoot";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("name", GameCenterName);
            dictionary.Add("user_id", CoreDataSync.service_GCUserID);
            dictionary.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            dictionary.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            dictionary.Add("salt_base_64", GameCenterSDK.SaltBase64);
            dictionary.Add("timestamp", GameCenterSDK.Timestamp.ToString());
            WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
            wWWPost.WWWResponseWithError += wwwResponseErrorCallbackbigfootData;
        }

        /// <summary>
        /// country comes from the sync data, while locale is the current UI language turned into a
        /// string.
        /// </summary>
        public void GetTckrData()
        {
            string url = "https://sync.example/android/ticker_json";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("country", CoreDataSync.service_Country);
            dictionary.Add("locale", Language.CurrentLanguage().ToString());
            WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
            wWWPost.WWWResponse += wwwResponseCallbackTickerData;
            wWWPost.WWWResponseWithError += wwwResponseErrorCallbackTickerData;
        }

        /// <summary>
        /// Sends the same request as profileCheck but skips its tutorial, game-state, syncIsActive
        /// and profileCanSynchronized gates and does not set syncIsActive. The callbacks still
        /// clear syncIsActive and check profileCanSynchronized.
        /// </summary>
        public void DevelopSyncForTesting()
        {
            Debug.Log("SyncManager.DevelopSyncForTesting Start profile checking");
            string new_GCUserID = CoreDataSync.service_GCUserID;
            string old_GCUserID = CoreDataSync.service_OldGCUserID;
            checkingOfChangeGCProfile(new_GCUserID, old_GCUserID);
            Debug.Log("SyncManager.DevelopSyncForTesting GameCenterManager was init");
            string url = "https://sync.example/android/profile_check";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("last_sync_id", CoreDataSync.service_lastSyncID.ToString());
            dictionary.Add("device_id", CoreDataSync.service_DeviceID);
            dictionary.Add("user_id", new_GCUserID);
            WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
            wWWPost.WWWResponse += wwwResponseCallbackCheck;
            wWWPost.WWWResponseWithError += wwwResponseErrorCallbackCheck;
        }

        /// <summary>
        /// Each value sits inside angle brackets on its own CRLF line; the seed line shows "NULL"
        /// when no tournament seed has been stored.
        /// </summary>
        public string DeveloperGetUserInfo()
        {
            string result = 
                "UserInfo:"
                + " by game version " + CoreDataSync.service_GVer
                + "\r\n user_id:      <" + CoreDataSync.service_GCUserID
                + ">\r\n user_name:    <" + CoreDataSync.service_GCUserName
                + ">\r\n last_user_id: <" + CoreDataSync.service_OldGCUserID
                + ">\r\n device_id:    <" + CoreDataSync.service_DeviceID
                + ">\r\n last_sync_id: <" + CoreDataSync.service_lastSyncID
                + ">\r\n last_trn_seed:<" + PlayerPrefs.GetString("TournamentTodaySeed", "NULL")
                + ">";
            return result;
        }

        /// <summary>
        /// Bypasses every guard in SendDataToServer: the time window, profile_synchronization and
        /// syncIsActive.
        /// </summary>
        public void DeveloperSendDatatoserver()
        {
            sendDataToServer();
        }
        #endregion

        #region Secondary Methods
        /// <summary>
        /// Detaches the connection handler and makes WasInit false, so the static entry points stop
        /// working for this instance.
        /// </summary>
        private void OnDisable()
        {
            GameCenterSDK.ConnectWasSuccess -= GCWasConnected;
            InitWasSuccess = false;
        }

        /// <summary>
        /// Main method for profile checking. Send HTTP Post request on server
        /// </summary>
        private void profileCheck()
        {
            Debug.Log("SyncManager.profileCheck Start profile checking");
            // Nothing syncs until the "splashTutorial_2" key exists in PlayerPrefs.
            if (!PlayerPrefs.HasKey("splashTutorial_2"))
            {
                Debug.Log("SyncManager.profileCheck: tutorial not compleate, not syncing!");
                return;
            }
            // Syncing never starts during these run-related states, since a profile switch or
            // merge blocks the game and reloads scene 0.
            if (CoreData.gameState == CoreData.GameState.criticalAltitude
                   || CoreData.gameState == CoreData.GameState.finish
                   || CoreData.gameState == CoreData.GameState.fuelEmpty
                   || CoreData.gameState == CoreData.GameState.gameRuning
                   || CoreData.gameState == CoreData.GameState.pause
                   || CoreData.gameState == CoreData.GameState.pilotDown
                   || CoreData.gameState == CoreData.GameState.restart
                   || CoreData.gameState == CoreData.GameState.restartFromCheckpoint
                   || CoreData.gameState == CoreData.GameState.returnToGame
                   || CoreData.gameState == CoreData.GameState.timeIsOwer)
            {
                Debug.Log("SyncManager.profileCheck CoreData.gameState: " + CoreData.gameState + " not syncing!");
                return;
            }
            if (syncIsActive)
            {
                Debug.Log("SyncManager.profileCheck sync already active, not syncing!");
                return;
            }
            // The check needs a signed-in user id; without GameCenterManager only a warning is
            // logged.
            if (GameCenterManager.WasInit)
            {
                string new_GameCenterID = CoreDataSync.service_GCUserID;
                string old_GameCenterID = CoreDataSync.service_OldGCUserID;
                // Ids of length 0 or 1 count as not signed in: authentication is requested and the
                // check ends without a profile switch or a request.
                if (new_GameCenterID.Length <= 1)
                {
                    Debug.LogError("SyncManager.profileCheck GameCenterID is incorrect <" + new_GameCenterID + ">");
                    GameCenterSDK.AuthenticateGC();
                    return;
                }
                // The profile switch runs before the profileCanSynchronized test, so local data is
                // swapped between users even when syncing is off.
                checkingOfChangeGCProfile(new_GameCenterID, old_GameCenterID);
                if (!profileCanSynchronized) return;
				
                // Set before the post; wwwResponseCallbackCheck or wwwResponseErrorCallbackCheck
                // clears it.
                syncIsActive = true;
                Debug.Log("SyncManager.profileCheck GameCenterManager was init");

                string url = "https://sync.example/android/profile_check";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("last_sync_id", CoreDataSync.service_lastSyncID.ToString());
                dictionary.Add("device_id", CoreDataSync.service_DeviceID);
                dictionary.Add("user_id", new_GameCenterID);
                WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(url, dictionary, new Dictionary<string, string>());
                wWWPost.WWWResponse += wwwResponseCallbackCheck;
                wWWPost.WWWResponseWithError += wwwResponseErrorCallbackCheck;
            }
            else
            {
                Debug.LogWarning("SyncManager.profileCheck GameCenterManager not init");
            }
        }

        /// <summary>
        /// Checking changing of GameCenter Profile. If the profile is new: 
        /// Save old user data, and load saved data from current user
        /// </summary>
        /// <param name="newGCUserID"></param>
        /// <param name="oldGCUserID"></param>
        private void checkingOfChangeGCProfile(string newGCUserID, string oldGCUserID)
        {
            Debug.Log("SyncManager.checkingOfChangeGCProfile checking old and new GameCenter profile; old-<" + oldGCUserID + "> new-<" + newGCUserID + ">");

            // A switch happens only when a previous id exists and differs. An empty stored id, as
            // on the first sign-in, keeps the current local data and only records the new id at
            // the end.
            if (!oldGCUserID.Equals(newGCUserID) && !oldGCUserID.Equals(string.Empty))
            {
                Debug.Log("SyncManager.checkingOfChangeGCProfile OldGCUserID not equals GCUserID, start replacing data");

                // The position in the AllGCUserID list is the slot number in the "GCUserDataBy_"
                // key. With list [A, B], switching from B to C saves the current data into
                // GCUserDataBy_1; C has index -1, so it starts with cleared data.
                List<string> allUserID = new List<string>(PlayerPrefsX.GetStringArray("AllGCUserID"));
                int oldUserIndex = allUserID.IndexOf(oldGCUserID);
                int newUserIndex = allUserID.IndexOf(newGCUserID);
                Debug.Log("SyncManager.checkingOfChangeGCProfile oldUserIndex: " + oldUserIndex);

                if (oldUserIndex >= 0)
                {
                    // Snapshots the data under the old id before ClearSyncData wipes it.
                    PlayerPrefs.SetString("GCUserDataBy_" + oldUserIndex, CoreDataSync.GetJSonSyncData(oldGCUserID).ToJSon());
                }
                else
                {
                    // An unknown old id is appended, its data is saved under its new index, and
                    // the grown list is written back. With [A, B] and old id C, the data goes to
                    // GCUserDataBy_2.
                    allUserID.Add(oldGCUserID);
                    PlayerPrefs.SetString("GCUserDataBy_" + allUserID.IndexOf(oldGCUserID), CoreDataSync.GetJSonSyncData(oldGCUserID).ToJSon());
                    PlayerPrefsX.SetStringArray("AllGCUserID", allUserID.ToArray());
                }

                Debug.Log("SyncManager.checkingOfChangeGCProfile newUserIndex: " + newUserIndex);
                // The game is locked during the swap, and periodic sends stop until a later sync
                // or merge response succeeds.
                blockingTheGame();
                profile_synchronization = false;
                CoreDataSync.ClearSyncData();
               
                // The last argument says whether the new user had a saved slot.
                Analytics.Instance.LogEventUserChangeProfile(oldGCUserID, newGCUserID, (newUserIndex >= 0));

                if (newUserIndex >= 0)
                {
                    // The slot is read by the index found before the old user was appended, so
                    // appending does not move it.
                    string jSonDataPacket = PlayerPrefs.GetString("GCUserDataBy_" + newUserIndex);
                    SyncDataPacket packet = null;
                    try
                    {
                        packet = new SyncDataPacket(jSonDataPacket);
                    }
                    catch (Exception)
                    {
                        // An unreadable slot is not applied at all: the cleared, fresh profile stays.
                    }
                    if (packet != null)
                        CoreDataSync.ApplyNewData(packet, false);
                }
                // blockingTheGame always leaves gameWasBlocked true, so this always closes the
                // lock splash and reloads scene 0 after the swap.
                unblockingTheGame();
            }
            else
            {
                Debug.Log("SyncManager.checkingOfChangeGCProfile OldGCUserID equals GCUserID, not replacing data");
            }

            // Runs on every path, so the next check compares against the user just handled.
            CoreDataSync.service_OldGCUserID = newGCUserID;
        }

        /// <summary>
        /// if game center was connected correctly - start syncing
        /// </summary>
        private void GCWasConnected()
        {
            Debug.Log("SyncManager.GCWasConnected game center was connected");
            profileCheck();
        }

        /// <summary>
        /// Only status is used, and the JSON key is its ToString() name, "status".
        /// </summary>
        private enum CallbackKey
        {
            none = 0,
            status = 1
        }
        // WWWResponse CALLBACKS

        private void wwwResponseCallbackCheck(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackCheck;
            post.WWWResponseWithError -= wwwResponseErrorCallbackCheck;
            // Cleared before any early return, so a dropped or bad reply does not leave later
            // checks blocked.
            syncIsActive = false; 
            if (!profileCanSynchronized) return;

            // Text of 0 or 1 characters gives an empty dictionary, which ends at the
            // missing-status warning below; only a null result from Json.Deserialize counts as
            // failure.
            Dictionary<string, object> responseJsonObject = convertJSonToDict(www.text);
            if (responseJsonObject == null)
            {
                exceptionSyncAction(www);
                return;
            }

            if (responseJsonObject.ContainsKey(CallbackKey.status.ToString()))
            {
                string SyncstatusString = Convert.ToString(responseJsonObject[CallbackKey.status.ToString()]);
                if (SyncstatusString.Equals("sync"))
                {
                    syncState = SyncState.Sync;
                }
                else if (SyncstatusString.Equals("merge"))
                {
                    syncState = SyncState.Merge;
                }
            }
            else
            {
                Debug.LogWarning("SyncManager.wwwResponseCallbackCheck Callback json not contains " + CallbackKey.status + " key;");
                return;
            }

            Debug.Log("SyncManager.wwwResponseCallbackCheck Sync state: " + syncState);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Because syncState carries over from earlier checks, None is reached only if no check
            // has ever returned "sync" or "merge".
            switch (syncState)
			{
				case SyncState.None:
                    return;
				case SyncState.Merge:
                    // Set again because it was cleared above; the merge callbacks clear it.
                    syncIsActive = true;
                    // The game stays locked until the merge reply is handled: success or a missing
                    // profile unblocks, and failure goes through exceptionSyncAction.
                    blockingTheGame();
                    dictionary.Clear();
					dictionary.Add("device_id", CoreDataSync.service_DeviceID);
                    // The argument-free overload takes the current profile, unlike the per-user
                    // snapshot in checkingOfChangeGCProfile.
                    dictionary.Add("profile", CoreDataSync.GetJSonSyncData().ToJSon());
                    dictionary.Add("user_id", CoreDataSync.service_GCUserID);
					dictionary.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
					dictionary.Add("signature_base_64", GameCenterSDK.SignatureBase64);
					dictionary.Add("salt_base_64", GameCenterSDK.SaltBase64);
					dictionary.Add("timestamp", GameCenterSDK.Timestamp.ToString());
					WWWPost wWWPost1 = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "profile_merge", dictionary, new Dictionary<string, string>());
                    wWWPost1.WWWResponse += wwwResponseCallbackMerge;
                    wWWPost1.WWWResponseWithError += wwwResponseErrorCallbackMerge;
					break;
				case SyncState.Sync:
                    sendDataToServer();
					break;
			}
        }

        private void wwwResponseCallbackSync(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackSync;
            post.WWWResponseWithError -= wwwResponseErrorCallbackSync;
            // Cleared before the checks, as in the check callback.
            syncIsActive = false;
            if (!profileCanSynchronized) return;

            Dictionary<string, object> responseJsonObject = convertJSonToDict(www.text);
            if (responseJsonObject == null)
            {
                exceptionSyncAction(www);
                return;
            }

            // Both last_sync_id and last_sync_data must be present; if either is missing nothing
            // is stored and periodic syncing stays off.
            ulong lastSyncId;
            if (responseJsonObject.ContainsKey("last_sync_id"))
            {
                lastSyncId = Convert.ToUInt64(responseJsonObject["last_sync_id"]);
                Debug.LogWarning("SyncManager.wwwResponseCallbackSync Callback json last_sync_id: <" + lastSyncId + ">");
            }
            else
            {
                Debug.LogWarning("SyncManager.wwwResponseCallbackSync Callback json not contains last_sync_id key;");
                return;
            }

            string lastSyncData;
            if (responseJsonObject.ContainsKey("last_sync_data"))
            {
                lastSyncData = Convert.ToString(responseJsonObject["last_sync_data"]);
                Debug.LogWarning("SyncManager.wwwResponseCallbackSync Callback json last_sync_data: <" + lastSyncData + ">");
            }
            else
            {
                Debug.LogWarning("SyncManager.wwwResponseCallbackSync Callback json not contains last_sync_data key;");
                return;
            }

            CoreDataSync.service_lastSyncID = lastSyncId;
            CoreDataSync.service_lastSyncData = lastSyncData;
            // Only a complete reply turns periodic sends on and restarts the 120-second window.
            profile_synchronization = true;

            lastSyncTime = DateTime.UtcNow;
            hideSyncSendDataScreen();
        }

        private void wwwResponseCallbackMerge(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackMerge;
            post.WWWResponseWithError -= wwwResponseErrorCallbackMerge;
            syncIsActive = false;
            if (!profileCanSynchronized) return;

            Dictionary<string, object> responseJsonObject = convertJSonToDict(www.text);
            if (responseJsonObject == null)
            {
                exceptionSyncAction(www);
                return;
            }
            // A parsed reply without a profile key unlocks the game but leaves
            // profile_synchronization and lastSyncTime as they were.
            if (responseJsonObject.ContainsKey("profile"))
            {
                string profileString = Convert.ToString(responseJsonObject["profile"]);
                Debug.Log("Callback json profile: <" + profileString + ">");
                SyncDataPacket packet;
                try
                {
                    packet = new SyncDataPacket(profileString);
                }
                catch (Exception)
                {
                    // An unreadable profile is a failed response: nothing of it is applied.
                    exceptionSyncAction(www);
                    return;
                }
                // The server profile replaces local data before unblockingTheGame reloads scene 0,
                // so the reloaded scene reads the merged data.
                CoreDataSync.ApplyNewData(packet, false);
                unblockingTheGame();
                profile_synchronization = true;
            }
            else
            {
                Debug.LogWarning("Callback json not contains profile key;");
                unblockingTheGame();
                return;
            }
            // Reached only after a successful apply; the 120-second window for SendDataToServer
            // starts here.
            lastSyncTime = DateTime.UtcNow;
        }

        private void wwwResponseCallbackTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Becomes true when tryParce misses any key it is asked for; the position keys count
            // only when GameCenterManager is initialised.
            bool result = false;
            CoreDataSocial.Tournament.isDataLoaded = false;
            post.WWWResponse -= wwwResponseCallbackTournamentData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;
            // Empty or one-character text gives an empty dictionary, so every key below counts as
            // missing.
            Dictionary<string, object> responseJsonObject = convertJSonToDict(www.text);

            if (responseJsonObject == null)
            {
                if (TournamentDataLoadFailed != null) TournamentDataLoadFailed();
                exceptionSyncAction(www);
                return;
            }

            // A missing current_time counts as 0, and a missing end time equals current_time,
            // giving a left time of 0. With current_time 1000 and end_tournament_time 4600 the
            // alarm gets 3600.
            long current_time = 0;
            if (tryParce(responseJsonObject, ref result, "current_time"))
            {
                // Values are read as UInt64 and then cast to long before the subtraction.
                current_time = (long)Convert.ToUInt64(responseJsonObject["current_time"]);
                Debug.Log("Callback json current_time: <" + current_time + ">");
            }
            long end_tournament_time = current_time;
            if (tryParce(responseJsonObject, ref result, "end_tournament_time"))
            {
                end_tournament_time = (long)Convert.ToUInt64(responseJsonObject["end_tournament_time"]);
                Debug.Log("Callback json end_tournament_time: <" + end_tournament_time + ">");
            }
            long leftTimeToEndTrn = end_tournament_time - current_time;
            GlobalTimeCounter.AddNewAlarm(CoreDataSocial.Tournament.LeftTime, leftTimeToEndTrn, false);

            // The seed decides the gravity: Next(1, 4) gives a type of 1 to 3, and Next's upper
            // bound is exclusive. Type 1 gives 5.5 to 6.4, type 2 gives 8.5 to 9.4 and type 3
            // gives 11.5 to 12.4, in steps of 0.1; one seed always gives the same result with the
            // same System.Random implementation.
            if (tryParce(responseJsonObject, ref result, "tournament_int_seed"))
            {
                int seed = Convert.ToInt32(responseJsonObject["tournament_int_seed"]);
                CoreDataSocial.Tournament.Seed = seed;
                // Stored as a string; DeveloperGetUserInfo reads it back.
                PlayerPrefs.SetString("TournamentTodaySeed", seed.ToString());
                System.Random rnd = new System.Random(seed);
                int type = rnd.Next(1, 4);
                float gravity = 0;

                switch (type)
                {
                    case 1:
                        gravity = (float)rnd.Next(55, 65) / 10;
                        break;
                    case 2:
                        gravity = (float)rnd.Next(85, 95) / 10;
                        break;
                    default:
                        gravity = (float)rnd.Next(115, 125) / 10;
                        break;
                }
                CoreDataSocial.Tournament.Gravity = gravity;
                Debug.Log("Callback json tournament_int_seed: <" + seed + ">");
            }

            // Both lists are cleared and refilled together, so index i in LeadersName matches
            // index i in LeadersRecord. An entry missing name or result is skipped as a whole.
            if (tryParce(responseJsonObject, ref result, "top"))
            {
                CoreDataSocial.Tournament.LeadersName.Clear();
                CoreDataSocial.Tournament.LeadersRecord.Clear();
                List<Dictionary<string, object>> topUsers = new List<Dictionary<string, object>>();
                // If top is not a list, topUsers stays empty and the leaderboard ends up cleared.
                IList listInResponse = responseJsonObject["top"] as IList;
                if (listInResponse != null)
                {
                    topUsers = (from object o in listInResponse.Cast<object>() select (Dictionary<string, object>)o).ToList();
                }
                if (topUsers == null)
                {
                    topUsers = new List<Dictionary<string, object>>();
                    Debug.LogWarning("topUsers not converted");
                }
                foreach (Dictionary<string, object> item in topUsers)
                {
                    string name;
                    if (item.ContainsKey("name"))
                    {
                        name = Convert.ToString(item["name"]);
                    }
                    else { continue; }
                    int result2;
                    if (item.ContainsKey("result"))
                    {
                        result2 = Convert.ToInt32(item["result"]);
                    }
                    else { continue; }
                    CoreDataSocial.Tournament.LeadersName.Add(name);
                    CoreDataSocial.Tournament.LeadersRecord.Add(result2);
                }
            }

            // Without GameCenterManager these blocks are skipped, the player-specific fields keep
            // their previous values, and their keys do not count as missing.
            if (GameCenterManager.WasInit)
            {
                if (tryParce(responseJsonObject, ref result, "position_my"))
                {
                    Dictionary<string, object> userDictionary = responseJsonObject["position_my"]
                        as Dictionary<string, object>;
                    if (userDictionary != null && userDictionary.ContainsKey("name")
                        && userDictionary.ContainsKey("result")
                        && userDictionary.ContainsKey("position"))
                    {
                        // `as string` gives null when the value is not a JSON string, for example
                        // a number, while result goes through Convert.ToInt32.
                        CoreDataSocial.Tournament.Position_My = userDictionary["position"] as string;
                        CoreDataSocial.Tournament.Position_MyName = userDictionary["name"] as string;
                        CoreDataSocial.Tournament.Position_MyResult = Convert.ToInt32(userDictionary["result"]);
                    }
                    else
                    {
                        // Any missing sub-key clears all three of the player's own position
                        // fields.
                        CoreDataSocial.Tournament.Position_My = null;
                        CoreDataSocial.Tournament.Position_MyName = null;
                        CoreDataSocial.Tournament.Position_MyResult = 0;
                    }
                    Debug.Log("Callback json position: <" + CoreDataSocial.Tournament.Position_My
                        + " " + CoreDataSocial.Tournament.Position_MyName + " " + CoreDataSocial.Tournament.Position_MyResult + ">");
                }

                if (tryParce(responseJsonObject, ref result, "position_up"))
                {
                    Dictionary<string, object> userDictionary = responseJsonObject["position_up"]
                        as Dictionary<string, object>;
                    if (userDictionary != null && userDictionary.ContainsKey("name")
                        && userDictionary.ContainsKey("result"))
                    {
                        // An incomplete entry clears only the name; the previous result value is
                        // kept.
                        CoreDataSocial.Tournament.Position_UpName = userDictionary["name"] as string;
                        CoreDataSocial.Tournament.Position_UpResult = Convert.ToInt32(userDictionary["result"]);
                    }
                    else { CoreDataSocial.Tournament.Position_UpName = null; }
                }
                if (tryParce(responseJsonObject, ref result, "position_down"))
                {
                    Dictionary<string, object> userDictionary = responseJsonObject["position_down"]
                        as Dictionary<string, object>;
                    if (userDictionary != null && userDictionary.ContainsKey("name")
                        && userDictionary.ContainsKey("result"))
                    {
                        CoreDataSocial.Tournament.Position_DownName = userDictionary["name"] as string;
                        CoreDataSocial.Tournament.Position_DownResult = Convert.ToInt32(userDictionary["result"]);
                    }
                    else { CoreDataSocial.Tournament.Position_DownName = null; }
                }

                //Yesterday winner

                if (tryParce(responseJsonObject, ref result, "yesterday_winner"))
                {
                    Dictionary<string, object> userDictionary = responseJsonObject["yesterday_winner"]
                        as Dictionary<string, object>;
                    // A JSON null or a non-object value clears all three winner fields.
                    if (userDictionary == null)
                    {
                        CoreDataSocial.Tournament.YesterdayWinnerName = null;
                        CoreDataSocial.Tournament.YesterdayWinnerResult = 0;
                        CoreDataSocial.Tournament.YesterdayWinnerRover = null;
                    }
                    else
                    {
                        if (userDictionary.ContainsKey("name") && userDictionary.ContainsKey("result"))
                        {
                            CoreDataSocial.Tournament.YesterdayWinnerName = userDictionary["name"] as string;
                            CoreDataSocial.Tournament.YesterdayWinnerResult = Convert.ToInt32(userDictionary["result"]);
                        }
                        else { CoreDataSocial.Tournament.YesterdayWinnerName = null; }

                        // The rover value is a JSON array string of rows; each row holds
                        // '|'-separated cells of the form "type:level". For a row starting
                        // "3:1.5|", cell 0 gets PartType 3 and level 1.5.
                        string jsonString = null;
                        if (userDictionary.ContainsKey("rover"))
                        {
                            jsonString = userDictionary["rover"] as string;
                        }

                        if (jsonString == null || jsonString.Length == 0)
                        {
                            CoreDataSocial.Tournament.YesterdayWinnerRover = null;
                        }
                        else
                        {
                            // The 5×10 grid is created before parsing, so an empty list leaves it
                            // filled with default entries rather than null.
                            CoreDataSocial.Tournament.YesterdayWinnerRover = new CoreData.CarConstructor.PartShortInfo[5, 10];
                            List<string> tempRoverZoneString = new List<string>();
                            IList listInResponse = Json.Deserialize(jsonString) as IList;
                            if (listInResponse != null)
                            {
                                // Each array element has to be a string for Cast<string> to
                                // succeed.
                                tempRoverZoneString = listInResponse.Cast<string>().ToList();
                            }
                            if (tempRoverZoneString == null)
                            {
                                tempRoverZoneString = new List<string>();
                                Debug.LogError("Roverzone not converted");
                            }

                            // Exactly 5 rows of 10 cells each are read.
                            if (tempRoverZoneString.Count > 0)
                            {
                                for (int i = 0; i < 5; i++)
                                {
                                    string[] rowTemp = tempRoverZoneString[i].Split('|');
                                    for (int j = 0; j < 10; j++)
                                    {
                                        CoreDataShop.PartType pt = (CoreDataShop.PartType)Convert.ToInt32(rowTemp[j].Split(':')[0]);
                                        // The level is parsed with the invariant culture, so "1.5"
                                        // reads as one and a half whatever the device locale.
                                        float level = (float)Convert.ToDouble(rowTemp[j].Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
                                        CoreDataSocial.Tournament.YesterdayWinnerRover[i, j] = new CoreData.CarConstructor.PartShortInfo(pt, level);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (result)
            {
                CoreDataSocial.Tournament.isDataLoaded = false;
                if (TournamentDataLoadFailed != null) TournamentDataLoadFailed();
            }
            CoreDataSocial.Tournament.isDataLoaded = true;
            if (TournamentDataLoaded != null) TournamentDataLoaded();
        }

        private void wwwResponseCallbackTickerData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackTickerData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTickerData;

            // Empty text, text that parses to null, and a reply without a ticker key all end in
            // TickerDataLoadFailed.
            if (www.text != string.Empty)
            {
                Dictionary<string, object> responseJsonObject = convertJSonToDict(www.text);
                if (responseJsonObject == null)
                {
                    TickerDataLoadFailed();
                    return;
                }
                if (responseJsonObject.ContainsKey("ticker"))
                {
                    string ticker = Convert.ToString(responseJsonObject["ticker"]);
                    CoreDataSocial.TickerData = ticker;
                    TickerDataLoaded();
                    return;
                }
            }
            TickerDataLoadFailed();
        }

        // WWWResponseWithError CALLBACKS

        private void wwwResponseErrorCallbackCheck(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackCheck;
            post.WWWResponseWithError -= wwwResponseErrorCallbackCheck;
            syncIsActive = false;
            // exceptionSyncAction runs only when an error string is present; otherwise only
            // syncIsActive is cleared and syncing stays enabled.
            if (!string.IsNullOrEmpty(www.error))
            {
                exceptionSyncAction(www);
            }
        }

        private void wwwResponseErrorCallbackMerge(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackMerge;
            post.WWWResponseWithError -= wwwResponseErrorCallbackMerge;
            syncIsActive = false;
            if (!string.IsNullOrEmpty(www.error))
            {
                exceptionSyncAction(www);
            }
        }

        private void wwwResponseErrorCallbackSync(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackSync;
            post.WWWResponseWithError -= wwwResponseErrorCallbackSync;
            syncIsActive = false;
            if (!string.IsNullOrEmpty(www.error))
            {
                exceptionSyncAction(www);
            }
        }

        private void wwwResponseErrorCallbackTournamentData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackTournamentData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;
            // Unlike SendTrnData, which sets OldSeed to 0, a failed load copies the current Seed
            // into it.
            CoreDataSocial.Tournament.OldSeed = CoreDataSocial.Tournament.Seed;
            if (TournamentDataLoadFailed != null) TournamentDataLoadFailed();
        }

        /// <summary>
        /// Only detaches itself; the jackpot and bigfoot posts have no other handler.
        /// </summary>
        private void wwwResponseErrorCallbackJeckpotData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponseWithError -= wwwResponseErrorCallbackJeckpotData;
        }

        private void wwwResponseErrorCallbackbigfootData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponseWithError -= wwwResponseErrorCallbackbigfootData;
        }

        private void wwwResponseErrorCallbackTickerData(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Only detaches both ticker handlers.
            post.WWWResponse -= wwwResponseCallbackTickerData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTickerData;
        }
        #endregion

        /// <summary>
        /// Stops syncing after a failed response;
        /// </summary>
        /// <param name="www"> www callback </param>
        private void exceptionSyncAction(WWW www)
        {
            // Unblocking comes first so a locked game is released and scene 0 reloaded. Clearing
            // both flags then makes the callbacks drop replies and stops periodic sends until
            // ForceSync or InitSyncManager. syncIsActive is left to the callers.
            unblockingTheGame();
            hideSyncSendDataScreen();
            profile_synchronization = false;
            profileCanSynchronized = false;
            if (www != null)
            {
                // Logging is wrapped so a failure while reading the response fields cannot escape
                // the failure path.
                try
                {
                    Debug.LogWarning("Exception! www.text: " + www.text + " www.error: " + www.error);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("Exception: " + ex.Message);
                }
            }
            else
            {
                Debug.LogWarning("Exception!");
            }
        }

        private void blockingTheGame()
        {
            // The lock splash opens only when SplashController.Instance exists, but the flag is
            // set either way, so the next unblock still reloads scene 0.
            if (gameWasBlocked) { return; }
            if (SplashController.Instance != null)
            {
                SplashController.Instance.splashLockScreen.OpenSplash();
            }
            gameWasBlocked = true;
        }

        private void unblockingTheGame()
        {
            // Only a game this class locked is unlocked, and only then is scene 0 reloaded.
            if (!gameWasBlocked) { return; }
            if (SplashController.Instance != null)
            {
                SplashController.Instance.splashLockScreen.CloseSplash();
            }
            gameWasBlocked = false;
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The sync screen does not depend on gameWasBlocked; it is closed by a complete sync reply
        /// or by exceptionSyncAction.
        /// </summary>
        private void showSyncSendDataScreen()
        {
            if (SplashController.Instance != null)
            {
                SplashController.Instance.splashSyncScreen.OpenSplash();
            }
        }

        private void hideSyncSendDataScreen()
        {
            if (SplashController.Instance != null)
            {
                SplashController.Instance.splashSyncScreen.CloseSplash();
            }
        }

        private void sendDataToServer()
        {
            // Set here for every caller, including the Sync branch of the check callback, which
            // cleared it just before.
            syncIsActive = true;
            showSyncSendDataScreen();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Clear();
            dictionary.Add("device_id", CoreDataSync.service_DeviceID);
            // Only device_id and the profile are sent; unlike the merge post, no GameCenterSDK
            // signature fields go with it.
            dictionary.Add("profile", CoreDataSync.GetJSonSyncData().ToJSon());
            WWWPost wWWPost = WWWManager.Instance.NewPOSTRequest(SYNC_SERVER + "profile_sync", dictionary, new Dictionary<string, string>());
            wWWPost.WWWResponse += wwwResponseCallbackSync;
            wWWPost.WWWResponseWithError += wwwResponseErrorCallbackSync;
        }

        private Dictionary<string, object> convertJSonToDict(string json)
        {
            // "" or "{" gives an empty dictionary rather than null, so callers report a missing
            // key instead of calling exceptionSyncAction.
            if (json.Length <= 1)
            {
                return new Dictionary<string, object>();
            }
            object jsonObject = Json.Deserialize(json);
            // A JSON null becomes a null dictionary, which the callers treat as a failed response.
            Dictionary<string, object> responseJsonObject = (Dictionary<string, object>)jsonObject;
            return responseJsonObject;
        }

        /// <summary>
        /// Logs at error level for every code, including 0.
        /// </summary>
        private void exceptionCallback(int exceptionID)
        {
            string exceptionString = string.Empty;
            switch (exceptionID)
            {
                case 0:
                    {
                        exceptionString = "No exceprion.";
                        break;
                    }
                default:
                    {
                        exceptionString = "Other exception with code: " + exceptionID;
                        break;
                    }
            }
            Debug.LogError("Exception callback " + exceptionString);
        }

        private object getValueJsonDataByKey(ref string jsonSrt, string key)
        {
            // Returns null for text of 0 or 1 characters, for a missing key, or when parsing or
            // the cast throws; the ref string is never changed.
            if (jsonSrt.Length <= 1) { return null; }
            try
            {
                object outValue = Json.Deserialize(jsonSrt);
                Dictionary<string, object> tempJsonData = (Dictionary<string, object>)outValue;
                if (tempJsonData.ContainsKey(key))
                {
                    object dataFromKey = tempJsonData[key];
                    Debug.Log("GetValueJsonDataByKey key: <" + key + "> = " + dataFromKey);
                    return dataFromKey;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error getting jsondata by key: <" + key + ">:" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Reports whether key is present. Any miss also sets hasError for the caller.
        /// </summary>
        private bool tryParce(Dictionary<string, object> serObj, ref bool hasError, string key)
        {
            // hasError is only ever set to true, never cleared, so a caller that passes one flag
            // to several calls learns whether any of the keys was missing.
            if (serObj.ContainsKey(key))
            {
                return true;
            }
            Debug.LogWarning("Callback json not contains " + key + " key;");
            hasError = true;
            return false;
        }
    }
}
