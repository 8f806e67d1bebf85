/*
 * Roulette prize of one outfit piece. HasPrize lets the sector into the draw only while candidates
 * finds an unowned coin-priced piece. Draw picks one id at random, the base class saves it under
 * PRIZE_KEY, and Load reads it back for the splash and Grant. An id of -1 means no prize at every
 * step.
 */
using System.Collections.Generic;
using RC.Currency;

namespace RC.MiniGame
{
    /// <summary>
    /// Clothes: a coin-priced outfit piece the player does not own yet, chosen at random.
    /// </summary>
    public class SectorClothes : RouletteSector
    {
        public override string Name { get { return "Clothes"; } }

        /// <summary>
        /// Stays -1 until Load reads a saved id, and also when Draw found nothing; the splash then
        /// shows nothing and Grant buys nothing.
        /// </summary>
        private int prize = -1;

        private static List<int> candidates()
        {
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, DataItem.EquipmentData> equipment in CoreDataShop.AllEquipComplect)
            {
                // The list is rebuilt on each call, so a piece bought since the last spin drops
                // out of the next draw.
                if (equipment.Value.CurType == CurrencyType.COINS && equipment.Value.Price > 0
                    && CoreDataShop.AllEquipComplectCategory.ContainsKey(equipment.Key)
                    && !CoreDataShop.ListPurchasedEquipmentId.Contains(equipment.Key))
                    ids.Add(equipment.Key);
            }
            return ids;
        }

        protected override bool HasPrize(int index)
        {
            return candidates().Count > 0;
        }

        protected override int Draw()
        {
            List<int> ids = candidates();
            // Integer Random.Range excludes its upper bound, so with 3 candidates the index is 0,
            // 1 or 2.
            return ids.Count > 0 ? ids[UnityEngine.Random.Range(0, ids.Count)] : -1;
        }

        public override void Load(int index)
        {
            base.Load(index);
            prize = UnityEngine.PlayerPrefs.GetInt(PRIZE_KEY, -1);
        }

        public override void UpdateViewOfSplash()
        {
            if (prize < 0)
                return;
            Splash.planePartContainer.SetActive(true);
            Splash.partIcon.SetSprite(prize);
            Splash.titleText.setText(TextPresets.Get(CoreDataShop.AllEquipComplect[prize].LocalizationCodeName));
        }

        protected override void Grant()
        {
            if (prize >= 0)
                CoreDataShop.PurchaseEquipment(prize);
        }
    }
}
