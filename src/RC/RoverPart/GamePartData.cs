/*
 * Keeps the player's part inventory in static dictionaries shared by the whole game: how many
 * copies of each part type are owned and what upgrade level each has reached. A part's owned count
 * is capped by the number of entries in that part's price list in CoreDataShop.AllParts, and its
 * level is capped by MaxLvlUpdate. Adding or upgrading a part raises the matching static Action,
 * and adding also saves through CoreDataSaver. Pack grants go through ProvidePartsPack, which adds
 * parts, optionally upgrades them to the maximum and then buys the listed equipment.
 * ProvideStarterPack wraps that flow with PlayerPrefs markers so the starter pack is granted once.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.DataItem.Purchase;

namespace RC.RoverPart
{
    public class GamePartData
    {
        public static Dictionary<CoreDataShop.PartCategory, List<CoreDataShop.PartType>> AllParts 
            = new Dictionary<CoreDataShop.PartCategory, List<CoreDataShop.PartType>>();
        public static Dictionary<CoreDataShop.PartType, int> PartsLevels 
            = new Dictionary<CoreDataShop.PartType, int>();
        public static Dictionary<CoreDataShop.PartType, int> UserParts 
            = new Dictionary<CoreDataShop.PartType, int>();
        public static Dictionary<CoreDataShop.PartType, bool> NewParts
            = new Dictionary<CoreDataShop.PartType, bool>();  

        /// <summary>
        /// These start as empty lambdas so the methods below can invoke them without a null check.
        /// Subscribers should use += so existing handlers are kept, because assigning null would
        /// make those invocations throw.
        /// </summary>
        public static System.Action<CoreDataShop.PartType> UserPartsChanged 
            = (partType) => { };
        public static System.Action<CoreDataShop.PartType> UserPartsUpgraded
            = (partType) => { };
        public static System.Action UserPartsWasLoaded 
            = () => { };
        public static System.Action StarterPackContentProvided
            = () => { };

        /// <summary>
        /// Upper bound for every PartsLevels value. Because it starts at 0, UpgradePart raises no
        /// level until this is set.
        /// </summary>
        public static int MaxLvlUpdate = 0;
        
        /// <summary>
        /// Adds up the owned counts of all part types; for example {A: 2, B: 1} gives 3, and an
        /// empty dictionary gives 0.
        /// </summary>
        public static int CountOfUserParts
        {
            get
            {
                int count = 0;
                foreach (int item in UserParts.Values)
                {
                    count += item;
                }
                return count;
            }
        }
        /// <summary>
        /// Adds up upgrade levels across all part types, not the number of upgraded parts.
        /// </summary>
        public static int CountOfUpgradeParts
        {
            get
            {
                int count = 0;
                foreach (int item in PartsLevels.Values)
                {
                    count += item;
                }
                return count;
            }
        }

        /// <summary>
        /// Clamps the stored count to the length of the part's price list and writes the clamped
        /// value back, changing only the in-memory dictionary. For example, a stored count of 5
        /// with 3 prices becomes 3. A type with no entry in CoreDataShop.AllParts has a cap of 0
        /// and is reset to 0. An unknown type returns 0 without adding an entry.
        /// </summary>
        public static int GetCountOfPart(CoreDataShop.PartType type)
        {
            if (UserParts.ContainsKey(type))
            {
                int count = UserParts[type];
                int summPriceParts = CoreDataShop.AllParts.ContainsKey(type) ? CoreDataShop.AllParts[type].Prices.Count : 0;
                if (count > summPriceParts)
                {
                    UserParts[type] = summPriceParts;
                }
                return UserParts[type];

            }
            return 0;
        }



        #region UpgrateParts

        /// <summary>
        /// A coefficient of 0 returns -1, meaning the part has no upgrade price. Otherwise the cost
        /// is UpgradePrices[level] * coeff; for example, level 2 with UpgradePrices[2] = 100 and
        /// coeff 3 gives 300. A level at or past the end of UpgradePrices gives 0.
        /// </summary>
        public static int CostOfUpgrade(int typeForUpgrade)
        {
            CoreDataShop.PartType PartType = (CoreDataShop.PartType)typeForUpgrade;
            int coeff = CoreDataShop.AllParts[PartType].UpgradePriceCoeff;

            if (coeff == 0)
            {
                return -1;
            }

            int lvl = GetPartLevel(PartType);



            int cost = CoreDataShop.UpgradePrices.Count > lvl ? CoreDataShop.UpgradePrices[lvl] : 0;
            cost *= coeff;
            return cost;
        }

        #region GetPartLevel
        public static int GetPartLevel(int typeID)
        {
            return GetPartLevel((CoreDataShop.PartType)typeID);
        }

        /// <summary>
        /// A missing type counts as level 0, and no entry is added.
        /// </summary>
        public static int GetPartLevel(CoreDataShop.PartType type)
        {
            return PartsLevels.ContainsKey(type) ? PartsLevels[type] : 0;
        }
        #endregion
        /// <summary>
        /// The part must already have a PartsLevels entry; if not, an error is logged and no event
        /// is raised. Once the level reaches MaxLvlUpdate it stays there, but UserPartsUpgraded is
        /// still raised. Nothing is saved here.
        /// </summary>
        public static void UpgradePart(CoreDataShop.PartType type)
        {
            if (!PartsLevels.ContainsKey(type))
            {
                Debug.LogError("RC CoreData: Can't upgrade part " + type + ". PartsLevels not have this part.");
                return;
            }
            if (PartsLevels[type] < MaxLvlUpdate)
            {
                PartsLevels[type]++;
            }
            UserPartsUpgraded(type);
        }
        #endregion

        #region AddParts


        /// <summary>
        /// GetCountOfPart clamps the count first. With 3 prices and 2 owned, the count becomes 3,
        /// the change event fires and the new count is saved. A further call returns early with no
        /// event.
        /// </summary>
        public static void AddNewPart(CoreDataShop.PartType type)
        {
            int partsCoumt = CoreDataShop.AllParts.ContainsKey(type) ? CoreDataShop.AllParts[type].Prices.Count : 0;
            int count = GetCountOfPart(type);
            if (partsCoumt <= count)
            {
                return;
            }
            if (UserParts.ContainsKey(type))
            {
                UserParts[type]++;
            }
            else
            {
                UserParts.Add(type, 1);
            }
            UserPartsChanged(type);
            CoreDataSaver.SavePart(type, UserParts[type]);
        }       
        #endregion


        /// <summary>
        /// Stops if any of the four starter-pack products already has a PlayerPrefs key. A -1
        /// result (no product ID) is also nonzero, so it stops there as well.
        /// </summary>
        public static void ProvideStarterPack(CoreDataShop.PurchaseType purchaseType, bool upgradeToMax)
        {
            Debug.Log("ProvideStarterPack start providing. PurchaseType:" + purchaseType);
            if (SplashController.Instance != null)
            {
                Debug.Log("ProvideStarterPack SplashController.Instance not null");
                if (SplashController.Instance.splashStarterPack != null)
                {
                    Debug.Log("ProvideStarterPack SplashController.Instance.splashStarterPack not null");
                    SplashController.Instance.splashStarterPack.Provide();
                }
            }

            Debug.Log("ProvideStarterPack get inApplicationPurchaseInfo");
            InApplicationPurchaseInfo inApplicationPurchaseInfo = CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK] as InApplicationPurchaseInfo;
            string productID = inApplicationPurchaseInfo != null ? inApplicationPurchaseInfo.ProductID : string.Empty;
            Debug.Log("ProvideStarterPack inApplicationPurchaseInfo: " + productID);
            if (HasPlayerPrefsIAP(CoreDataShop.PurchaseType.STARTER_PACK) != 0
                || HasPlayerPrefsIAP(CoreDataShop.PurchaseType.STARTER_PACK_2) != 0
                || HasPlayerPrefsIAP(CoreDataShop.PurchaseType.STARTER_PACK_UP) != 0
                || HasPlayerPrefsIAP(CoreDataShop.PurchaseType.STARTER_PACK_2_UP) != 0
                )
            {
                Debug.LogError("ProvideStarterPack error productID key:" + productID + ";");
                return;
            }

            ProvidePartsPack(CoreDataShop.PartsForStarterPack, CoreDataShop.EquipmentsForStarterPack, upgradeToMax);

            if (SplashController.Instance != null)
            {
                Debug.Log("ProvideStarterPack SplashController.Instance not null");
                if (SplashController.Instance.splashStarterPack != null)
                {
                    Debug.Log("ProvideStarterPack SplashController.Instance.splashStarterPack not null");
                    SplashController.Instance.splashStarterPack.ResetSubWinOfPlanes();
                }
            }

            // Storing the STARTER_PACK product key makes HasPlayerPrefsIAP return 1 for it, so
            // later calls stop at the check above.
            PlayerPrefs.SetInt(productID, 1);
            PlayerPrefs.SetInt("StarterPackAvailable", 0);
            PlayerPrefs.SetInt("StarterPackComplete", 1);
            Debug.Log("ProvideStarterPack all PlayerPrefs key added;");
            Debug.Log("ProvideStarterPack StarterPackContentProvided start");
            // Raised only after the parts, equipment and PlayerPrefs flags are all in place.
            StarterPackContentProvided();
            Debug.Log("ProvideStarterPack StarterPackContentProvided end");
        }

        /// <summary>
        /// Returns -1 when the purchase entry is not an InApplicationPurchaseInfo or its ID is
        /// empty, and 1 when the ID exists as a PlayerPrefs key, whatever value it holds. Otherwise
        /// it returns 0.
        /// </summary>
        public static int HasPlayerPrefsIAP(CoreDataShop.PurchaseType purchaseType)
        {
            InApplicationPurchaseInfo inApplicationPurchaseInfo = CoreDataShop.Purchases[purchaseType] as InApplicationPurchaseInfo;
            string productID = inApplicationPurchaseInfo != null ? inApplicationPurchaseInfo.ProductID : string.Empty;
            if (productID.Equals(string.Empty))
                return -1;

            if (PlayerPrefs.HasKey(productID))
                return 1;

            return 0;
        }

        public static void ProvidePartsPack(SplashController.SplashNames splashNames, List<CoreDataShop.PartType> partsPack, List<int> equipmentsPack, bool upgradeToMax)
        {
            ProvidePartsPack(partsPack, equipmentsPack, upgradeToMax);
            if (SplashController.Instance != null)
            {
                // The as cast yields null for splashes that are not a SplashForPack, so their
                // reset is skipped.
                RC.UI.SplashForPack splash = SplashController.Instance.GetSplash(splashNames) as RC.UI.SplashForPack;
                if (splash != null)
                {
                    splash.ResetSubWinOfPlanes();
                }
            }
        }

        /// <summary>
        /// Every part in the pack must already have a UserParts entry, or the indexer throws
        /// KeyNotFoundException. Each listing adds at most one copy, so a part listed twice can
        /// gain two.
        /// </summary>
        public static void ProvidePartsPack(List<CoreDataShop.PartType> partsPack, List<int> equipmentsPack, bool upgradeToMax)
        {
            foreach (CoreDataShop.PartType part in partsPack)
            {
                if (CoreDataShop.AllParts[part].Prices.Count > UserParts[part])
                    AddNewPart(part);

                // Calling UpgradePart MaxLvlUpdate times always reaches the cap, whatever the
                // starting level. For example, with a cap of 5 and a level of 2, three calls raise
                // the level and two do not, but all five raise UserPartsUpgraded. The level is
                // saved once afterwards.
                if (upgradeToMax)
                {
                    for (int i = 0; i < MaxLvlUpdate; i++)
                    {
                        UpgradePart(part);
                    }
                    CoreDataSaver.SaveProperty(part);
                }
            }
            // Equipment ids are bought only after every part in the pack has been handled.
            foreach (int equipment in equipmentsPack)
            {
                CoreDataShop.PurchaseEquipment(equipment);
            }
        }
    }
}
