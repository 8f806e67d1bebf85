/*
 * Fetches and reports a tournament for a Halloween event over HTTP POST, using a singleton that
 * Init creates from a passed object. Init must run first, because the static SendData and
 * GetTournamentData calls are silently skipped until WasInit is true. GetTrnData posts the locale
 * and, when the Game Center manager is ready, a user id. The response handlers then parse the
 * tournament into HalloweenTournamentData and raise DataLoaded or DataLoadFailed. SendTrnData
 * posts a result together with user and signature values taken from static CoreDataSync and
 * GameCenterSDK fields.
 */
using Newtonsoft.Json;
using RC.SDK;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC
{
    public class HalloweenActivityManager : BaseSDKManager
    {
        /// <summary>
        /// Base address; each request appends its endpoint name, e.g. "halloween_event".
        /// </summary>
        public const string SYNC_SERVER = "https://rc-sync.example/android/";

        /// <summary>
        /// Replaced only by a successful parse, so after a failed load it keeps its previous value,
        /// null until the first success.
        /// </summary>
        public HalloweenTournament HalloweenTournamentData = null;

        #region singleton

        private static HalloweenActivityManager instanceCache;
        /// <summary>
        /// The private constructor leaves Init's Instantiate as the way instances are made.
        /// </summary>
        private HalloweenActivityManager() { }
        /// <summary>
        /// Handle to event data loaded.
        /// </summary>
        public static Action DataLoaded = () => { };
        /// <summary>
        /// Handle to event load data fail.
        /// </summary>
        public static Action DataLoadFailed = () => { };
        public static HalloweenActivityManager Instance
        {
            get { return instanceCache; }
        }

        /// <summary>
        /// True only when an instance exists and its InitWasSuccess flag is set.
        /// </summary>
        public static bool WasInit
        {
            get
            {
                if ((Instance != null) && Instance.InitWasSuccess)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Инициализация активности.
        /// </summary>
        /// <param name="activityManager"></param>
        public static void Init(HalloweenActivityManager activityManager)
        {
            // Only the first call has any effect; later calls ignore their argument.
            if (instanceCache == null)
            {
                HalloweenActivityManager inst = Instantiate(activityManager);
                instanceCache = inst;
                Instance.InitHalloweenActivityManager();
            }
        }

        public static void SendData(int result)
        {
            if (WasInit)
            {
                Instance.SendTrnData(result);
            }
        }

        public static void GetTournamentData()
        {
            if (WasInit)
            {
                Instance.GetTrnData();
            }
        }

        #endregion

        public void InitHalloweenActivityManager()
        {
            Debug.Log("HalloweenActivityManager init");
            // Keeps the singleton's object alive across scene loads.
            DontDestroyOnLoad(gameObject);

            // Set without any network round trip, so WasInit becomes true as soon as Init
            // finishes.
            InitWasSuccess = true;
        }
        /// <summary>
        /// Метод получения состояния турнира.
        /// </summary>
        public void GetTrnData()
        {
            Debug.Log("GameCenterManager was init");
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("locale", CoreDataSync.service_Country);
            // Without an initialized Game Center manager the request carries only "locale".
            if (GameCenterManager.WasInit)
            {
                values.Add("gc_id", GameCenterManager.Instance.GetUserID());
            }
            WWWPost post = WWWManager.Instance.NewPOSTRequest(
                SYNC_SERVER + "halloween_event",
                values,
                new Dictionary<string, string>());
            // Both handlers are attached to this post, and each handler detaches both again.
            post.WWWResponse += wwwResponseCallbackTournamentData;
            post.WWWResponseWithError += wwwResponseErrorCallbackTournamentData;
        }
        /// <summary>
        /// Метод отсылки результата героя на сервер.
        /// </summary>
        /// <param name="result">результат в миллисекундах</param>
        public void SendTrnData(int result)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("locale", CoreDataSync.service_Country);
            values.Add("name", CoreDataSync.service_GCUserName);
            values.Add("gc_id", CoreDataSync.service_GCUserID);
            // The result is sent as decimal text in milliseconds, e.g. 83500 becomes "83500".
            values.Add("result", result.ToString());
            // Both "gc_id" and "user_id" carry the same stored Game Center id.
            values.Add("user_id", CoreDataSync.service_GCUserID);
            values.Add("public_key_url", GameCenterSDK.PublicKeyUrl);
            values.Add("signature_base_64", GameCenterSDK.SignatureBase64);
            values.Add("salt_base_64", GameCenterSDK.SaltBase64);
            values.Add("timestamp", GameCenterSDK.Timestamp.ToString());
            WWWPost post = WWWManager.Instance.NewPOSTRequest(
                SYNC_SERVER +
                "halloween_event_result",
                values,
                new Dictionary<string, string>());
        }

        #region Events and Callbacks

        /// <summary>
        /// Метод ответа сервера получения состояния турнира.
        /// </summary>
        /// <param name="post"></param>
        /// <param name="www"></param>
        /// <param name="specialData"></param>
        private void wwwResponseCallbackTournamentData(WWWPost post, UnityEngine.WWW www, Dictionary<string, string> specialData)
        {
            CoreDataSocial.Tournament.isDataLoaded = false;

            // Detaching here means this object is not called again for this post.
            post.WWWResponse -= wwwResponseCallbackTournamentData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;

            HalloweenTournament response = null;
            try
            {
                // Only JsonException is caught; the text "null" also yields a null response, which
                // goes down the failure path below.
                response = JsonConvert.DeserializeObject<HalloweenTournament>(www.text);
            }
            catch (JsonException e)
            {
                Debug.LogError("HalloweenActivityManager.wwwResponseCallbackTournamentData " + e.Message);
            }
            if (response == null)
            {
                Debug.LogError("HalloweenActivityManager.wwwResponseCallbackTournamentData www.text not deserialize to HalloweenTournament");
                // The null check covers a subscriber having set the delegate to null.
                if (DataLoadFailed != null)
                    DataLoadFailed();
                return;
            }
            HalloweenTournamentData = response;
            if (DataLoaded != null)
                DataLoaded();
        }

        private void wwwResponseErrorCallbackTournamentData(WWWPost post, UnityEngine.WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallbackTournamentData;
            post.WWWResponseWithError -= wwwResponseErrorCallbackTournamentData;

            // On a transport error the current Seed is copied into OldSeed before failure is
            // reported.
            CoreDataSocial.Tournament.OldSeed = CoreDataSocial.Tournament.Seed;

            if (DataLoadFailed != null)
                DataLoadFailed();
        }

        #endregion
    }
}
