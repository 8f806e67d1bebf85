using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// One kind of roulette sector (named by the "Type" part of a sector object's name). The sector the wheel
    /// stops on chooses its prize (Generate) and is kept as unclaimed in the two roulette PlayerPrefs keys; the
    /// result splash shows it, and its OK button or background grants it, clears the keys and closes the
    /// splash. The plain sector ("None") is never drawn and grants nothing.
    /// </summary>
    public class RouletteSector
    {
        protected const string INDEX_KEY = "RouletteCurrentSectorIndex";
        protected const string TYPE_KEY = "RouletteCurrentSectorType";
        protected const string PRIZE_KEY = "RouletteCurrentSectorPrize";

        protected int sectorIndex;
        private bool claimed;

        public virtual string Name { get { return "None"; } }

        public RouletteResult Splash { set; protected get; }

        protected int Value { get { return Sectors.SectorValues[sectorIndex]; } }

        public virtual void UpdateViewOfSector(int index, Transform sectorView)
        {
        }

        /// <summary>
        /// The sector's weight in the draw: its configured probability, or 0 when it has no prize to give.
        /// </summary>
        public virtual float BuildDistribution(int index)
        {
            return HasPrize(index) ? Sectors.SectorProbabilities[index] : 0f;
        }

        protected virtual bool HasPrize(int index)
        {
            return false;
        }

        public void Generate(int index)
        {
            PlayerPrefs.SetInt(PRIZE_KEY, Draw());
            Load(index);
            PlayerPrefs.SetInt(INDEX_KEY, index);
            PlayerPrefs.SetString(TYPE_KEY, Name);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Draws the sector's prize (a part type or an outfit id), saved with the sector until it is claimed.
        /// </summary>
        protected virtual int Draw()
        {
            return 0;
        }

        /// <summary>
        /// Takes the sector at index with its saved prize (again, after a restart with an unclaimed prize).
        /// </summary>
        public virtual void Load(int index)
        {
            sectorIndex = index;
            claimed = false;
        }

        public void OnSplashEnable()
        {
            Splash.okBtn.OnButtonClick += claimClick;
            Splash.backgroundCollider.OnClick += claim;
        }

        public void OnSplashDisable()
        {
            Splash.okBtn.OnButtonClick -= claimClick;
            Splash.backgroundCollider.OnClick -= claim;
        }

        public virtual void UpdateViewOfSplash()
        {
        }

        protected virtual void Grant()
        {
        }

        private void claimClick(object sender)
        {
            claim();
        }

        private void claim()
        {
            if (claimed)
                return;
            claimed = true;
            Grant();
            Sectors.ClearPlayerPrefsOfSector();
            PlayerPrefs.Save();
            Splash.Hide();
        }

        /// <summary>
        /// Writes text on the sector's first text mesh, if it has one.
        /// </summary>
        protected static void setSectorText(Transform sectorView, string text)
        {
            tk2dTextMesh mesh = sectorView.GetComponentInChildren<tk2dTextMesh>();
            if (mesh == null)
                return;
            mesh.text = text;
            mesh.Commit();
        }
    }
}
