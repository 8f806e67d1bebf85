namespace RC.MiniGame
{
    /// <summary>
    /// Jackpot: the sector's value in coins, shown as the jackpot and announced to the server.
    /// </summary>
    public class SectorJackpot : SectorCoins
    {
        public override string Name { get { return "Jackpot"; } }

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
            base.Grant();
            SyncManager.SendJackpotEvent();
        }
    }
}
