using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Opened instead of buying from a shop card whose item comes only with the carbon pack (the
    /// card's SubWin): says so and sells the pack, the same product as SplashCarbonPack. When the
    /// pack is granted, the cards linked here become plain purchased cards and the dialog closes.
    /// </summary>
    public class SplashCarbonPartDlg : SplashCarbonPack
    {
        [SerializeField]
        private ShadowTextMesh headerTextMesh;

        protected override void OnEnable()
        {
            base.OnEnable();
            headerTextMesh.setText(TextPresets.Get(TextPresets.Carbon_pack));
        }

        public override void ResetSubWinOfPlanes()
        {
            base.ResetSubWinOfPlanes();
            if (gameObject.activeSelf)
                CloseSplash();
        }
    }
}
