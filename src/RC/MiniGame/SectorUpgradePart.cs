/*
 * Upgrade prize: reuses the new-part draw, save, load and part icon, but picks among owned parts,
 * and its grant raises the part's level and saves it.
 */
using System.Collections.Generic;
using RC.RoverPart;

namespace RC.MiniGame
{
    /// <summary>
    /// Part upgrade: one level more for an owned, upgradable part below the maximum level, chosen at random.
    /// </summary>
    public class SectorUpgradePart : SectorNewPart
    {
        public override string Name { get { return "UpgradePart"; } }

        protected override List<CoreDataShop.PartType> candidates()
        {
            List<CoreDataShop.PartType> parts = new List<CoreDataShop.PartType>();
            foreach (KeyValuePair<CoreDataShop.PartType, int> owned in GamePartData.UserParts)
            {
                // A part qualifies only with a count above 0, shop data, a nonzero
                // UpgradePriceCoeff, a level entry, and a level under MaxLvlUpdate.
                if (owned.Value > 0 && CoreDataShop.AllParts.ContainsKey(owned.Key)
                    && CoreDataShop.AllParts[owned.Key].UpgradePriceCoeff != 0
                    && GamePartData.PartsLevels.ContainsKey(owned.Key)
                    && GamePartData.GetPartLevel(owned.Key) < GamePartData.MaxLvlUpdate)
                    parts.Add(owned.Key);
            }
            return parts;
        }

        public override void UpdateViewOfSplash()
        {
            base.UpdateViewOfSplash();
            if (prize == CoreDataShop.PartType.None)
                return;
            Splash.upgradeText.gameObject.SetActive(true);
            // Shows the level the grant will reach: a part at level 2 with a maximum of 5 reads
            // 3/5.
            Splash.upgradeText.text = TextPresets.Get(TextPresets.UPGRADE) + ": " + (GamePartData.GetPartLevel(prize) + 1) + "/" + GamePartData.MaxLvlUpdate;
            Splash.upgradeText.Commit();
        }

        protected override void Grant()
        {
            if (prize == CoreDataShop.PartType.None)
                return;
            GamePartData.UpgradePart(prize);
            // The raised level is written at once through CoreDataSaver.
            CoreDataSaver.SaveProperty(prize);
        }
    }
}
