/*
 * Splash whose updating text is set once at Awake, before the object hides itself.
 */
using UnityEngine;

namespace RC.UI {
	public class SplashUpdateScreen : SplashBase {

		[SerializeField]
		private ShadowTextMesh updateTextMesh;
		
		protected override void Awake() {
			base.Awake ();
			updateTextMesh.setText (TextPresets.Get (TextPresets.UPDATING));
			gameObject.SetActive (false);
		}
	}
}
