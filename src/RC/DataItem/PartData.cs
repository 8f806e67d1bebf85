/*
 * Holds the serialized shop data for one vehicle part as a Unity ScriptableObject: identity, type
 * and category, a price list, currency, upgrade coefficient, localization keys and a viewed flag.
 * The two pricing constructors fill the core fields and derive FirstNotNullPrice from the price
 * list. The other fields are set through their properties. Every getter returns its stored field
 * directly except IconForMenuID, which falls back to ID.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.Currency;

namespace RC.DataItem
{
    public class PartData : ScriptableObject
    {
        [SerializeField] private int _id;
        /// <summary>
        /// -1 means no separate menu icon, so IconForMenuID returns _id instead.
        /// </summary>
        [SerializeField] private int _iconForMenuID = -1;
        [SerializeField] private string _name;
        [SerializeField] private string _style;
        [SerializeField] private CoreDataShop.PartType _partType;
        [SerializeField] private CoreDataShop.PartCategory _category;
        /// <summary>
        /// Prices hands out this list by reference, and the constructors keep the caller's list
        /// rather than a copy, so edits on either side affect the other.
        /// </summary>
        [SerializeField] private List<int> _prices = new List<int>();
        [SerializeField] private List<PartPropertyInfo> _allPartsPropertiesInfo;
        [SerializeField] private CurrencyType _currencyType; 
        [SerializeField] private int _upgradePriceCoeff;
        /// <summary>
        /// Set once by the constructors and not recomputed when Prices is replaced or edited later.
        /// </summary>
        [SerializeField] private int _firstNotNullPrice;
        [SerializeField] private string _localizationCodeName = string.Empty;
        [SerializeField] private string _localizationCodeAnnotation = string.Empty;
        [SerializeField] private string _localizationCodeFullAnnotation = string.Empty;
        [SerializeField] private int _inVersion;
        [SerializeField] private SplashController.SplashNames _subWin = SplashController.SplashNames.Null;
        [SerializeField] private bool _isViewed = false;

        /// <summary>
        /// Leaves every field at its initializer, so FirstNotNullPrice stays 0 and the price list
        /// stays empty until they are set.
        /// </summary>
        public PartData()
        {
        }

        public PartData(CoreDataShop.PartType type, List<int> prices, int upgradePriceCoeff, CurrencyType currencyType = CurrencyType.COINS)
        {
            PartType = type;
            Prices = prices;
            UpgradePriceCoeff = upgradePriceCoeff;
            CurType = currencyType;

            // Takes the first non-zero entry, or prices[0] if all are zero, so the list must hold at
            // least one entry; an empty list throws ArgumentOutOfRangeException.
            FirstNotNullPrice = FindFirstNotNullPrice(prices);
        }

        /// <summary>
        /// Does the same as the shorter constructor but also sets Category and InVersion. An empty
        /// prices list throws here in the same way.
        /// </summary>
        public PartData(CoreDataShop.PartType type, CoreDataShop.PartCategory category, List<int> prices, int upgradePriceCoeff, int gameVersion, CurrencyType currencyType = CurrencyType.COINS)
        {
            PartType = type;
            Category = category;
            Prices = prices;
            UpgradePriceCoeff = upgradePriceCoeff;
            InVersion = gameVersion;
            CurType = currencyType;

            FirstNotNullPrice = FindFirstNotNullPrice(prices);
        }

        /// <summary>
        /// Scans in list order. For example, [0, 0, 150, 300] gives 150 and [0, 0] falls through to
        /// prices[0], giving 0. A negative entry counts as non-zero and is returned.
        /// </summary>
        private static int FindFirstNotNullPrice(List<int> prices)
        {
            foreach (int price in prices)
            {
                if (price != 0)
                    return price;
            }
            return prices[0];
        }

        #region var

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Example: with _id 12 and _iconForMenuID -1 the getter returns 12; after setting 5 it
        /// returns 5. Setting -1 again restores the fallback.
        /// </summary>
        public int IconForMenuID
        {
            get
            {
                if (_iconForMenuID == -1)
                    return _id;
                else
                    return _iconForMenuID;
            }
            set { _iconForMenuID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public CoreDataShop.PartType PartType
        {
            get { return _partType; }
            set { _partType = value; }
        }

        public CoreDataShop.PartCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public List<int> Prices
        {
            get { return _prices; }
            set { _prices = value; }
        }

        public List<PartPropertyInfo> AllPartsPropertiesInfo
        {
            get { return _allPartsPropertiesInfo; }
            set { _allPartsPropertiesInfo = value; }
        }

        public CurrencyType CurType
        {
            get { return _currencyType; }
            set { _currencyType = value; }
        }

        public int UpgradePriceCoeff
        {
            get { return _upgradePriceCoeff; }
            set { _upgradePriceCoeff = value; }
        }

        public int FirstNotNullPrice
        {
            get { return _firstNotNullPrice; }
            set { _firstNotNullPrice = value; }
        }

        public string LocalizationCodeName
        {
            get { return _localizationCodeName; }
            set { _localizationCodeName = value; }
        }

        public string LocalizationCodeAnnotation
        {
            get { return _localizationCodeAnnotation; }
            set { _localizationCodeAnnotation = value; }
        }

        public string LocalizationCodeFullAnnotation
        {
            get { return _localizationCodeFullAnnotation; }
            set { _localizationCodeFullAnnotation = value; }
        }

        public int InVersion
        {
            get { return _inVersion; }
            set { _inVersion = value; }
        }

        public SplashController.SplashNames SubWin
        {
            get { return _subWin; }
            set { _subWin = value; }
        }

        public bool IsViewed
        {
            get { return _isViewed; }
            set { _isViewed = value; }
        }

        #endregion
    }
}
