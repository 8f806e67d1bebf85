/*
 * Roulette prize of one more copy of a part. HasPrize admits the sector to the draw only while
 * candidates is not empty. Draw picks one part type, the base class saves it as an int under
 * PRIZE_KEY, and Load restores it. PartType.None means no prize throughout. The upgrade sector
 * derives from this class, swapping in its own candidates and Grant.
 */
using System.Collections.Generic;
using RC.Currency;
using RC.RoverPart;

namespace RC.MiniGame
{
    /// <summary>
    /// New part: one more copy of a coin-priced part the player can still own more of, chosen at random.
    /// </summary>
    public class SectorNewPart : RouletteSector
    {
        public override string Name { get { return "NewPart"; } }

        protected CoreDataShop.PartType prize = CoreDataShop.PartType.None;

        protected virtual List<CoreDataShop.PartType> candidates()
        {
            List<CoreDataShop.PartType> parts = new List<CoreDataShop.PartType>();
            foreach (KeyValuePair<CoreDataShop.PartType, DataItem.PartData> part in CoreDataShop.AllParts)
            {
                // Only parts priced in coins qualify, never the cabin, and only when
                // GetPriceOfPart is not below 0. The owned count must stay under the number of
                // listed prices, so a part with 3 prices can be won while 0, 1 or 2 are owned.
                if (part.Value.CurType == CurrencyType.COINS && part.Key != CoreDataShop.PartType.cabin
                    && CoreDataShop.GetPriceOfPart(part.Key) >= 0
                    && GamePartData.GetCountOfPart(part.Key) < part.Value.Prices.Count)
                    parts.Add(part.Key);
            }
            return parts;
        }

        protected override bool HasPrize(int index)
        {
            return candidates().Count > 0;
        }

        protected override int Draw()
        {
            List<CoreDataShop.PartType> parts = candidates();
            return (int)(parts.Count > 0 ? parts[UnityEngine.Random.Range(0, parts.Count)] : CoreDataShop.PartType.None);
        }

        public override void Load(int index)
        {
            base.Load(index);
            // Restores the prize that Generate saved; if no key is saved, it falls back to None.
            prize = (CoreDataShop.PartType)UnityEngine.PlayerPrefs.GetInt(PRIZE_KEY, (int)CoreDataShop.PartType.None);
        }

        public override void UpdateViewOfSplash()
        {
            if (prize == CoreDataShop.PartType.None)
                return;
            Splash.planePartContainer.SetActive(true);
            Splash.partIcon.SetSprite(CoreDataShop.AllParts[prize].IconForMenuID);
            Splash.titleText.setText(TextPresets.Get(CoreDataShop.AllParts[prize].LocalizationCodeName));
        }

        protected override void Grant()
        {
            if (prize != CoreDataShop.PartType.None)
                GamePartData.AddNewPart(prize);
        }
    }
}
