/*
 * Sends store purchase receipts to a remote verification endpoint and tracks one validation task
 * per transaction id in a static dictionary. ValidateInApp registers or refreshes a task and posts
 * the receipt. The success handler parses the JSON reply, sends non-zero status codes to a handler
 * that logs them, and saves accepted replies. The error handler reposts the same request until the
 * task's retry counter reaches the limit. IsValidInApp reports a task as valid only when both its
 * completion and verification flags are set, and removes it at that point. The singleton must be
 * created through Init before Instance returns anything.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace RC.SDK
{ 
public class MobInAppService : BaseSDKManager
{
    #region Verification keywords
    /// <summary>
    /// Member names double as JSON keys through ToString(); the shown code uses only
    /// transaction_id, as the key of the transaction id in request data and in the reply's receipt
    /// object.
    /// </summary>
    public enum ReceiptKeywords
    {
        purchase_date_pst,
        product_id,
        original_transaction_id,
        original_purchase_date_pst,
        original_purchase_date,
        bvrs,
        original_purchase_date_ms,
        purchase_date,
        item_id,
        purchase_date_ms,
        bid,
        transaction_id,
        quantity
    }
    #endregion

    #region Validation tasks
    /// <summary>
    /// Validation state for one transaction; instances are stored in ValidDictInApp under their
    /// transaction id.
    /// </summary>
    public class ValidatetPurchase
    {
        public bool Verify = false;
        public bool TansactionComplete = false;
        /// <summary>
        /// Counts failed attempts for the current ValidateInApp call; the error handler compares it
        /// with MAX_TRY_OF_VALIDATION.
        /// </summary>
        public int TryValidIteration = 0;
        public string ProductIdentifier;
        public string TransactionIdentifier;
        public string Receipt;
        public NativeStore.RCTransactionState RCTransState;

        /// <summary>
        /// Overwrites the task's request data and resets the retry counter to 0, leaving Verify
        /// untouched, and returns the same instance so the caller can store it in one expression.
        /// </summary>
        public ValidatetPurchase ValidatetPurchaseInApp (bool tansactionComplete, string productIdentifier, string transactionIdentifier, string receipt, NativeStore.RCTransactionState RCTransState)
        {
            Debug.Log ("MobInAppService.ValidatetPurchaseInApp: (transaction state: " + tansactionComplete + ", product id: " + productIdentifier + ", transaction id: " + transactionIdentifier + ", RCTransState: " + RCTransState + ")");
            TansactionComplete = tansactionComplete;
            ProductIdentifier = productIdentifier;
            TransactionIdentifier = transactionIdentifier;
            Receipt = receipt;
            TryValidIteration = 0;
            this.RCTransState = RCTransState;
            return this;
        }
    }
    #endregion

    #region Constants
    /// <summary>
    /// Attempt limit per ValidateInApp call: the counter is incremented before the check, so
    /// failures 1 to 4 each trigger a repost and the fifth stops, giving at most five requests in
    /// total.
    /// </summary>
    public const int MAX_TRY_OF_VALIDATION = 5;
    public const string VERIFICATION_SERVER = "https://v.verify.example/ios";
    private static MobInAppService instanceCache = null;
    #endregion

    private MobInAppService ()
    {
    }

    #region Dictionary of tasks for validation
    /// <summary>
    /// Static, so tasks are shared by every instance for the life of the process; the only removal
    /// in this class is in IsValidInApp.
    /// </summary>
    public static Dictionary<string, ValidatetPurchase> ValidDictInApp = new Dictionary<string, ValidatetPurchase> ();
    #endregion

    #region Properties
    /// <summary>
    /// Get instance of MobInAppService singleton class
    /// </summary>
    /// <value>The instance.</value>
    public static MobInAppService Instance {
        get {
            return instanceCache;
        }
    }

    /// <summary>
    /// Check whether was initiated.
    /// </summary>
    /// <value><c>true</c> if was initiated; otherwise, <c>false</c>.</value>
    public static bool WasInit {
        get {
            // InitWasSuccess is set by InitMobInAppService and cleared in OnDisable, so a disabled
            // instance reports as not initialized.
            if (Instance != null && Instance.InitWasSuccess)
                return true;
            return false;
        }
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Initialize MobInAppService singleton - instance
    /// <para>on base on prefab</para>
    /// </summary>
    /// <param name="prefabForInit"></param>
    public static void Init (MobInAppService prefabForInit)
    {
        // Only the first call creates the singleton; later calls are ignored whatever prefab they
        // pass. The singleton is a copy of the prefab, not the prefab itself.
        if (instanceCache == null) {
            MobInAppService cachedInstance = Instantiate (prefabForInit) as MobInAppService;
            instanceCache = cachedInstance;
            instanceCache.InitMobInAppService ();
        }
    }

    /// <summary>
    /// Initialization of instance
    /// </summary>
    public void InitMobInAppService ()
    {
        // Keeps the singleton's GameObject across scene loads, so the static instance reference
        // keeps pointing at a live object.
        DontDestroyOnLoad (this.gameObject);

        InitWasSuccess = true;
    }

    private void OnDisable ()
    {
        InitWasSuccess = false;
    }
    #endregion

        #region Validation tasks
        /// <summary>
        /// Starting process of validation in-app
        /// </summary>
        /// <param name="receipt">receipt for service</param>
        /// <param name="transactionId">transaction identifier purchase</param>
        public void ValidateInApp (string receipt, string transactionId, bool tansactionComplete, string productIdentifier, NativeStore.RCTransactionState rcTransactionState)
        {
            Debug.Log ("MobInAppService.ValidateInApp: receipt" + receipt + " Transaction " + transactionId + " productIdentifier " + productIdentifier);

            // A new transaction id gets a fresh task; a known one is either skipped or refreshed,
            // which also resets its retry counter to 0.
            if (!ValidDictInApp.ContainsKey (transactionId)) {
                ValidatetPurchase validTask = new ValidatetPurchase ();
                ValidDictInApp.Add (transactionId, validTask.ValidatetPurchaseInApp (tansactionComplete, productIdentifier, transactionId, receipt, rcTransactionState));
            }
            else {
                // A task that is already complete and verified is not sent again: no request is
                // made and no handlers are attached.
                if (ValidDictInApp [transactionId].TansactionComplete && ValidDictInApp [transactionId].Verify) {
                    Debug.Log ("MobInAppService.ValidateInApp: Tansaction " + ValidDictInApp [transactionId].TansactionComplete + " and " + ValidDictInApp [transactionId].Verify);
                    return;
                }
                ValidDictInApp [transactionId] = ValidDictInApp [transactionId].ValidatetPurchaseInApp (tansactionComplete, productIdentifier, transactionId, receipt, rcTransactionState);
            }

            // The receipt goes in the first dictionary and the transaction id, keyed by the
            // transaction_id keyword, in the second; the error handler later looks for that key in
            // the dictionary its callback receives.
            Dictionary<string, string> specialData = new Dictionary<string, string> ();
            specialData.Add ("receipt", receipt);

            Dictionary<string, string> service = new Dictionary<string, string> ();
            service.Add (ReceiptKeywords.transaction_id.ToString (), transactionId);

            WWWPost post = WWWManager.Instance.NewPOSTRequest (VERIFICATION_SERVER, specialData, service);
            // Both handlers are attached to each request, and each handler detaches both from the
            // post it receives.
            post.WWWResponse += wwwResponseCallback;
            post.WWWResponseWithError += wwwResponseErrorCallback;
        }

        public bool IsValidInApp (string transactionId)
        {
            // Reading a valid result consumes it: the entry is removed, so a second call with the
            // same id returns false.
            if (ValidDictInApp.ContainsKey (transactionId) && ValidDictInApp [transactionId].TansactionComplete && ValidDictInApp [transactionId].Verify) {
                ValidDictInApp.Remove (transactionId);
                Debug.Log ("MobInAppService.IsValidInApp Transaction " + transactionId + " is valid. Return true.");
                return true;
            }

            Debug.Log ("MobInAppService.IsValidInApp: Transactiov verify: " + transactionId + " not valid. Return false.");
            return false;
        }
        #endregion

        #region Server validation action responses
        private void wwwResponseCallback (WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Detaches both handlers first, before any of the early returns below.
            post.WWWResponse -= wwwResponseCallback;
            post.WWWResponseWithError -= wwwResponseErrorCallback;

            string json = www.text;

            // An empty or one-character body is dropped silently: no retry, no error log, and the
            // task keeps its state.
            if (json.Length <= 1) {
                return;
            }

            int id = -1;
            object deserializedResult = MiniJSON.Json.Deserialize (json);
            // Assumes the reply is a JSON object.
            Dictionary<string, object> result = (Dictionary<string, object>)deserializedResult;

            // Without a status field, id stays -1, which the check below sends to the exception
            // handler, where it is logged as "Other exception with code: -1".
            if (result.ContainsKey ("status")) {
                id = Convert.ToInt32 (result ["status"]);
            }


            // Example: status 21005 goes to the exception handler, which reposts. Status 0 without
            // a receipt object also goes there and is logged as "No exceprion.".
            if (id != 0 || !result.ContainsKey ("receipt")) {
                validationExceptionCallback (post, id, www, specialData);
                return;
            }

            Dictionary<string, object> receiptData = (Dictionary<string, object>)result ["receipt"];
            // The id is read from the reply's receipt, not from the request data; a missing id is
            // treated like a transport error and goes through the retry path.
            string transactionId = receiptData.ContainsKey (ReceiptKeywords.transaction_id.ToString ()) ? receiptData [ReceiptKeywords.transaction_id.ToString ()].ToString () : string.Empty;
            if (transactionId.Equals (string.Empty)) {
                wwwResponseErrorCallback (post, www, specialData);
                return;
            }

            // Saves the whole reply text, not just the receipt object, before
            // verificationComplete, which only logs the flag.
            CoreDataSaver.SaveReceipt (json);

            verificationComplete (true, transactionId);

        }

        private void wwwResponseErrorCallback (WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallback;
            post.WWWResponseWithError -= wwwResponseErrorCallback;

            // When the key is absent, the empty id is used, which matches a task only if one was
            // stored under an empty id; otherwise nothing is retried.
            string transactionId = specialData.ContainsKey (ReceiptKeywords.transaction_id.ToString ()) ? specialData [ReceiptKeywords.transaction_id.ToString ()] : string.Empty;

            if (ValidDictInApp.ContainsKey (transactionId)) {
                ValidDictInApp [transactionId].TryValidIteration += 1;
                if (ValidDictInApp [transactionId].TryValidIteration < MAX_TRY_OF_VALIDATION) {
                    // Reposts the same URL and raw body bytes from the failed response with the
                    // same extra data, and attaches both handlers again so a repeated failure
                    // returns here.
                    WWWPost newPost = WWWManager.Instance.NewPOSTRequest (www.url, www.bytes, specialData);
                    newPost.WWWResponse += wwwResponseCallback;
                    newPost.WWWResponseWithError += wwwResponseErrorCallback;

                }
            }
        }

        private void verificationComplete (bool verified, string transactionId)
        {
            Debug.Log ("MobInAppService.verificationComplete: verificationComplete: " + verified);
        }
        #endregion

        #region Exceprion and errors
        /// <summary>
        /// Maps the reply's status code to a message and logs it as an error; only 21005 also
        /// triggers the retry path, which runs before the log line.
        /// </summary>
        private void validationExceptionCallback (WWWPost post, int exceptionID, WWW www, Dictionary<string, string> specialData)
        {
            string exceptionDescription = string.Empty;
            switch (exceptionID) {
            case 0:
                exceptionDescription = "No exceprion.";
                break;
            case 21000:
                exceptionDescription = "The App Store could not read the JSON object you provided.";
                break;
            case 21002:
                exceptionDescription = "The data in the receipt-data property was malformed.";
                break;
            case 21003:
                exceptionDescription = "The receipt could not be authenticated.";
                break;
            case 21004:
                exceptionDescription = "The shared secret you provided does not match the shared secret on file for your account.";
                break;
            case 21005:
                exceptionDescription = "The receipt server is not currently available.";
                wwwResponseErrorCallback (post, www, specialData);
                break;
            case 21006:
                exceptionDescription = "This receipt is valid but the subscription has expired. When this status code is returned to your server, the receipt data is also decoded and returned as part of the response.";
                break;
            case 21007:
                exceptionDescription = "This receipt is a sandbox receipt, but it was sent to the production service for verification.";
                break;
            case 21008:
                exceptionDescription = "This receipt is a production receipt, but it was sent to the sandbox service for verification.";
                break;

            default:
                exceptionDescription = "Other exception with code: " + exceptionID;
                break;
            }

            Debug.LogError ("MobInAppService.validationExceptionCallback: " + exceptionDescription);
        }
        #endregion
}
}
