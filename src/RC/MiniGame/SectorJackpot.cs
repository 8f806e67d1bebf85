using RC.Currency;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// Jackpot: the sector's value in coins, shown as the jackpot and announced to the server.
    /// </summary>
    public class SectorJackpot : RouletteSector
    {
        public override string Name { get { return "Jackpot"; } }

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
            string text = "+" + TextFormatter.FormatNumber(Value);
            Splash.jackpotText.gameObject.SetActive(true);
            Splash.jackpotText.text = text;
            Splash.jackpotText.Commit();
            Splash.jackpotContourText.text = text;
            Splash.jackpotContourText.Commit();
        }

        protected override void Grant()
        {
            CurrencyManager.AddMoney(Value, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.roulette_get_coins);
            SyncManager.SendJackpotEvent();
        }
    }
}
