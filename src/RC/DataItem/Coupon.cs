/*
 * Represents one coupon, identified by a string ID, whose server JSON reply is loaded through
 * AddData to set its state, reward payload and message. Apply then checks a locally stored list of
 * redeemed IDs, grants the rewards when the state is Enable, invokes CallbackReaction, and records
 * the ID as used. Redeemed IDs persist through PlayerPrefsX under "AllCoupons" as a sorted string
 * array, which IsUsed and setAsUsed share. AddData should run before Apply: state starts as
 * Disable and couponData as null, so an unloaded coupon takes the expired path.
 */
using System;
using System.Collections.Generic;

namespace RC.DataItem
{
    public class Coupon
    {
        #region Variables & Properties
		
		#region Vars

        /// <summary>
        /// Holds the value of the reply's "coupon" key; provideContent casts it to a dictionary
        /// mapping reward names to their values.
        /// </summary>
        private object couponData = null;
		
        /// <summary>
        /// Starts as an empty delegate, so Apply can invoke it with no subscriber attached; Apply
        /// never invokes it for a coupon that is already used.
        /// </summary>
        public Action<Coupon> CallbackReaction = delegate(Coupon currenCoupon) { };
        private string idCache = string.Empty;
        private CouponState state = CouponState.Disable;
        private string message = string.Empty;

        #endregion

		#region Properties

        public bool IsUsed
        {
            get
            {
                // An empty ID counts as used, so Apply on such a coupon only sets the already-used
                // message.
                if (ID.Equals(string.Empty))
                {
                    return true;
                }

                List<string> allCoupons = new List<string>(PlayerPrefsX.GetStringArray("AllCoupons"));
                // Sorting with CompareTo, the same ordering BinarySearch uses by default, keeps
                // the search valid however the stored array was ordered.
                allCoupons.Sort((string firstPair, string nextPair) => { return firstPair.CompareTo(nextPair); });
                bool res = allCoupons.BinarySearch(ID) >= 0;
                if (res)
                {
                    // Reading this property sets the message as a side effect when the ID is
                    // found.
                    message = TextPresets.Get(TextPresets.Already_used_this_coupon);
                }

                return res;
            }
        }

        public string ID
        {
            get { return idCache; }
            set { idCache = value; }
        }

        public CouponState State
        {
            get { return state; }
        }

        public string Message
        {
            get { return message; }
        }

        public object CouponData
        {
            get { return couponData; }
        }

        public string CouponUrl
        {
            get { return "https://rc-sync.example/coupon/" + ID; }
        }

		#endregion
		
		#endregion

        #region Methods
		
		#region Public

        public Coupon(string id)
        {
            this.ID = id;
        }

        /// <summary>
        /// Reads "status", then "coupon", then "message"; a missing "status" or "coupon" key logs a
        /// warning and stops, leaving the later fields unchanged. Example:
        /// {"status":"0","coupon":{"coins":"100"}} gives Enable, sets couponData to the inner
        /// dictionary, and keeps the previous message.
        /// </summary>
        public void AddData(string json)
        {
            Dictionary<string, System.Object> jsonDictionary = convertJSonToDict(json);
            if (jsonDictionary == null)
            {
                UnityEngine.Debug.LogError("Json " + json + " not converted!");
                return;
            }

            if (jsonDictionary.ContainsKey("status"))
            {
                string status = Convert.ToString(jsonDictionary["status"]);
                UnityEngine.Debug.Log("Callback json status: <" + status + ">");
                int couponStateValue;
                if (Int32.TryParse(status, out couponStateValue))
                {
                    // Status 0 maps to Enable and any other integer, such as 1 or 2, maps to
                    // Disable; a non-numeric status leaves the state unchanged but parsing
                    // continues.
                    this.state = couponStateValue == 0 ? CouponState.Enable : CouponState.Disable;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("Status: " + status + " not converted");
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("Callback json not contains status key;");
                return;
            }

            if (jsonDictionary.ContainsKey("coupon"))
            {
                this.couponData = jsonDictionary["coupon"];
                UnityEngine.Debug.Log("Callback json coupon: <" + couponData + ">");
            }
            else
            {
                UnityEngine.Debug.LogWarning("Callback json not contains coupon key;");
                return;
            }

            if (jsonDictionary.ContainsKey("message"))
            {
                this.message = Convert.ToString(jsonDictionary["message"]);
                UnityEngine.Debug.Log("Callback json contains message key; Message: " + message);
            }
            else
            {
                UnityEngine.Debug.Log("Callback json not contains message key; Its correct;");
                return;
            }
        }

        /// <summary>
        /// Content is granted before the callback runs and the ID is recorded only afterwards, so
        /// only an Enable coupon is marked used and expired ones can be retried after a new
        /// AddData.
        /// </summary>
        public void Apply()
        {
            if (IsUsed)
            {
                message = TextPresets.Get(TextPresets.Already_used_this_coupon);
                return;
            }

            switch (State)
            {
                case CouponState.Enable:
                    provideContent();
                    CallbackReaction(this);
                    setAsUsed();
                    break;
                case CouponState.Disable:
                    message = TextPresets.Get(TextPresets.Coupon_expired);
                    CallbackReaction(this);
                    break;
                case CouponState.Error:
                    message = TextPresets.Get(TextPresets.Coupon_expired);
                    CallbackReaction(this);
                    break;
                default:
                    message = TextPresets.Get(TextPresets.Coupon_expired);
                    CallbackReaction(this);
                    break;
            }
        }

        #endregion

        #region Inner
		
        /// <summary>
        /// Walks every key of the coupon dictionary and acts only on keys that exactly match a
        /// CouponReward member name; other keys, and "none", grant nothing.
        /// </summary>
        private void provideContent()
        {
            if (couponData == null)
            {
                UnityEngine.Debug.LogError("Coupon data not loaded, but you try get it!");
                return;
            }

            Dictionary<string, System.Object> valueArray = (Dictionary<string, System.Object>) couponData;
            foreach (KeyValuePair<string, Object> pair in valueArray)
            {
                if (Enum.IsDefined(typeof(CouponReward), pair.Key))
                {
                    CouponReward reward = (CouponReward) Enum.Parse(typeof(CouponReward), pair.Key);

                    switch (reward)
                    {
                        case CouponReward.coins:
                            int coinCount;
                            // Values are parsed from their string form, so 100 and "100" both add
                            // 100 coins; a non-numeric value adds nothing.
                            if (Int32.TryParse(pair.Value.ToString(), out coinCount))
                            {
                                RC.Currency.CurrencyManager.AddMoney(coinCount,
                                    RC.Currency.CurrencyType.COINS,
                                    RC.Currency.CurrencyManager.REASON_OF_CHANGE.coupon_gift);
                            }
                            break;
                        case CouponReward.part:
                            int partType;
                            CoreDataShop.PartType resPartType = CoreDataShop.PartType.None;
                            // The value must be an integer defined in PartType and must not be
                            // None, otherwise no part is added.
                            if (Int32.TryParse(pair.Value.ToString(), out partType))
                            {
                                if (Enum.IsDefined(typeof(CoreDataShop.PartType), partType))
                                {
                                    resPartType = (CoreDataShop.PartType) partType;
                                }
                            }

                            if (resPartType != CoreDataShop.PartType.None)
                            {
                                RC.RoverPart.GamePartData.AddNewPart(resPartType);
                            }
                            break;
                        case CouponReward.spin:
                            int spinsAvailable;
                            // The current count is read before parsing; if parsing fails the out
                            // value is 0, so the stored count is written back unchanged. Example:
                            // 3 spins held, coupon value 5, an active roulette double-count event
                            // makes it 10, leaving 13.
                            int couponAvailableSpinCount = CoreData.SpinsAvailable;
                            if (Int32.TryParse(pair.Value.ToString(), out spinsAvailable))
                            {
                                UnityEngine.Debug.Log("Count of coupon spins: " + spinsAvailable);

                                if (GameEventsData.SomeGameEventIsActive)
                                {
                                    GameEvent currentActiveEvent = GameEventsData.ActiveGameEvent;
                                    if (currentActiveEvent.CurrentEventTarget == GameEvent.EventTarget.Roulette &&
                                        currentActiveEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
                                    {
                                        spinsAvailable *= 2;
                                    }
                                }
                            }

                            CoreData.SpinsAvailable = couponAvailableSpinCount + spinsAvailable;
                            break;
                        case CouponReward.partPack:
                            string packName = pair.Value.ToString();
                            // Only these two pack names grant anything; any other name is ignored.
                            switch (packName)
                            {
                                case "StarterPack":
                                    RC.RoverPart.GamePartData.ProvideStarterPack(CoreDataShop.PurchaseType.STARTER_PACK, false);
                                    break;
                                case "CarbonPack":
                                    RC.RoverPart.GamePartData.ProvidePartsPack(CoreDataShop.PartsForCarbonPack, CoreDataShop.EquipmentsForCarbonPack,  false);
                                    break;
                            }
                            break;
                        case CouponReward.equipment:
                            int equipmentID;
                            // A non-numeric equipment value buys nothing.
                            if (Int32.TryParse(pair.Value.ToString(), out equipmentID))
                            {
                                CoreDataShop.PurchaseEquipment(equipmentID);
                            }
                        break;
                        default:
                            break;
                    }
                }
            }
        }

        private void setAsUsed()
        {
            List<string> allCoupons = new List<string>(PlayerPrefsX.GetStringArray("AllCoupons"));
            // Skips the write when the ID is already recorded, so the list holds no duplicates;
            // the search depends on the array being stored sorted, which the sort below keeps true
            // on each write.
            if (allCoupons.BinarySearch(this.ID) >= 0) return;
            allCoupons.Add(this.ID);
            allCoupons.Sort((string firstPair, string nextPair) => { return firstPair.CompareTo(nextPair); });
            PlayerPrefsX.SetStringArray("AllCoupons", allCoupons.ToArray());
        }

        private Dictionary<string, System.Object> convertJSonToDict(string json)
        {
            UnityEngine.Debug.Log("convertJSonToDict json: " + json);
            // A reply of length 0 or 1 yields an empty dictionary, so AddData then warns about the
            // missing status and returns.
            if (json.Length <= 1) return new Dictionary<string, object>();
            System.Object value = MiniJSON.Json.Deserialize(json);
            // A null result stays null through the cast and AddData logs it as not converted; a
            // JSON array or scalar at the top level makes the cast throw.
            return (Dictionary<string, System.Object>) value;
        }
		
		#endregion
		
		#endregion

        #region JSON Object keys

        /// <summary>
        /// Member names are the keys expected inside the "coupon" object, matched case-sensitively
        /// by name rather than by number.
        /// </summary>
        public enum CouponReward
        {
            none = 0,
            coins = 1,
            part = 2,
            spin = 3,
            partPack = 4,
            equipment = 5,
        }
        
        #endregion

        /// <summary>
        /// Only Enable, the state for status 0, leads Apply to grant rewards.
        /// </summary>
        public enum CouponState
        {
            Enable = 0,
            Disable = 1,
            Error = 2
        }
    }
}
