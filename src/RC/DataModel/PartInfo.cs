using System;
using UnityEngine;
using RC.Currency;

namespace RC.DataModel
{
    /// <summary>
    /// What a part prefab is: its type, whether it is the cabin, its shop category and the currency it is sold for.
    /// </summary>
    [Serializable]
    public class PartInfo
    {
        [SerializeField] private CoreDataShop.PartType type;
        [SerializeField] private bool isCabin;
        [SerializeField] private CoreDataShop.PartCategory category;
        [SerializeField] private CurrencyType currency = CurrencyType.COINS;

        public CoreDataShop.PartType Type { get { return type; } }
        public bool IsCabin { get { return isCabin; } }
        public CoreDataShop.PartCategory Category { get { return category; } }
        public CurrencyType Currency { get { return currency; } }
    }
}
