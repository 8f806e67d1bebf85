/*
 * Coin sector: the wheel label, the draw weight and the prize all come from the sector's entry in
 * Sectors.SectorValues, so a sector valued 0 or less is shown but never drawn.
 */
using RC.Currency;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// Coins: the sector's value (Sectors.SectorValues) in coins.
    /// </summary>
    public class SectorCoins : RouletteSector
    {
        public override string Name { get { return "Coins"; } }

        public override void UpdateViewOfSector(int index, Transform sectorView)
        {
            setSectorText(sectorView, TextFormatter.FormatNumber(Sectors.SectorValues[index]));
        }

        protected override bool HasPrize(int index)
        {
            return Sectors.SectorValues[index] > 0;
        }

        public override void UpdateViewOfSplash()
        {
            Splash.moneyText.gameObject.SetActive(true);
            Splash.moneyText.setText("+" + TextFormatter.FormatNumber(Value) + TextPresets.COINS);
        }

        protected override void Grant()
        {
            // Value reads the index that Load stored, so Load must run before the grant.
            CurrencyManager.AddMoney(Value, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.roulette_get_coins);
        }
    }
}
