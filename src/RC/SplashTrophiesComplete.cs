/*
 * Popup announcing a completed trophy. It hides itself at Awake, and SetContent shows the trophy's
 * sprite and its localized name.
 */
using UnityEngine;
using RC;
using RC.UI;

namespace RC {
	public class SplashTrophiesComplete : SplashBase {
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dSprite trophiesSprite;

		protected override void Awake() {
			base.Awake ();
			gameObject.SetActive (false);
		}

		/// <summary>
		/// Empty overrides replace the base enable and disable behaviour entirely.
		/// </summary>
		protected override void OnEnable() {
		}

		protected override void OnDisable() {
		}

		public void SetContent(int trophyID) {
			// The trophy ID is used directly as the sprite ID.
			trophiesSprite.SetSprite (trophyID);
			titleText.setText (TextPresets.Get (CoreDataShop.AllTrophies [trophyID].LocalizationCodeName));
		}
	}
}
