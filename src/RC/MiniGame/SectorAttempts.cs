namespace RC.MiniGame
{
    /// <summary>
    /// Attempts: daily-challenge lives, the sector's value of them or, with a value of 0, a full refill.
    /// Drawn only while lives are missing.
    /// </summary>
    public class SectorAttempts : RouletteSector
    {
        public override string Name { get { return "Attempts"; } }

        private static GameMode.DataOfGameMode lives { get { return CoreData.GameModes.Moon.Data; } }

        protected override bool HasPrize(int index)
        {
            return lives.Attempts < lives.MaxAttempts;
        }

        private int amount { get { return Value > 0 ? Value : lives.MaxAttempts; } }

        public override void UpdateViewOfSplash()
        {
            Splash.infoText.gameObject.SetActive(true);
            Splash.infoText.text = "+" + amount;
            Splash.infoText.Commit();
        }

        protected override void Grant()
        {
            lives.Attempts = UnityEngine.Mathf.Min(lives.Attempts + amount, lives.MaxAttempts);
        }
    }
}
