/*
 * Trophy detail popup. SetContent writes the localized title and annotation and one row per trophy
 * task, then stacks the rows downward. It then sizes the scroll area and both masks to the total
 * row height. Rows are cloned from a template and kept for reuse. OnDisable hides them and
 * reactivates the template, so clones made by the next SetContent start active. SetContent hides
 * the template again when it finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using RC;
using RC.UI;
using System;

namespace RC {
	public class SplashTrophies : SplashBase {
		[SerializeField]
		private tk2dUIScrollableArea scroll;
		[SerializeField]
		private SimpleBtn closeButton;
		[SerializeField]
		private ElementOfTrophies elementPref;
		[SerializeField]
		private float spaceBetspaceBetweenElements = 0.2f;
		[SerializeField]
		private tk2dUIMask maskTop, maskBottom;
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh infoText;

		private List<CoreDataShop.TrophyTask> taskList = new List<CoreDataShop.TrophyTask>();
		private List<ElementOfTrophies> elements = new List<ElementOfTrophies>();

		protected override void OnEnable() {
			closeButton.OnButtonClick += closeButtonClick;
		}

		protected override void Start() {
			base.Start ();
			gameObject.SetActive (false);
		}

		protected override void OnDisable() {
			taskList = new List<CoreDataShop.TrophyTask>();
			elementPref.gameObject.SetActive (true);
			foreach (ElementOfTrophies element in elements) {
				element.gameObject.SetActive(false);
			}
			closeButton.OnButtonClick -= closeButtonClick;
		}

		private void closeButtonClick(object obj) {
			CloseSplash ();
		}

		public void SetContent(int trophyID) {
			if (!CoreDataShop.AllTrophies.ContainsKey (trophyID)) {
				Debug.LogWarning ("Splash trophies cannot set content by ID: " + trophyID);
				return;
			}
			titleText.setText (TextPresets.Get (CoreDataShop.AllTrophies [trophyID].LocalizationCodeName));
			infoText.text = TextPresets.Get (CoreDataShop.AllTrophies [trophyID].LocalizationCodeAnnotation);
			taskList = CoreDataShop.AllTrophies [trophyID].TaskList;
			for (int i = 0; i < taskList.Count; i++) {
				// The pool only grows, and only when there are more tasks than existing rows.
				// Surplus rows from longer trophies remain in the list.
				if (elements.Count <= i) {
					ElementOfTrophies singleElement = Instantiate(elementPref) as ElementOfTrophies;
					singleElement.transform.parent = elementPref.transform.parent;
					elements.Add (singleElement);
				}
			}
			float posY = 0f;
			for (int i = 0; i < taskList.Count; i++) {
				ElementOfTrophies singleElement = elements[i];
				CoreDataShop.TrophyTask task = taskList[i];
				// A task missing from AllTrophyTask leaves its row untouched and adds no height.
				if (!CoreDataShop.AllTrophyTask.ContainsKey (task)) {
					Debug.LogWarning ("Trophy tasks not contains task: " + task.ToString());
					continue;
				}
				bool isComplete = CoreDataShop.AllTrophyTask [task].State == RC.DataItem.BaseTrophyTask.TrophyTaskState.COMPLETE;
				singleElement.SetContent(isComplete, TextPresets.Get (CoreDataShop.AllTrophyTask [task].LocalizationCodeDescription));
				// Each row sits below the previous one by its text height plus spacing. For
				// example, heights 1.0 and 0.5 with spacing 0.2 place rows at -1.2 and -1.9.
				posY -= singleElement.HeightOfText + spaceBetspaceBetweenElements;
			    singleElement.transform.localPosition = new Vector3(0, posY, 0);
	        }
		    // Flips the accumulated negative offset into a positive content length, for example
		    // 1.9.
		    posY *= -1;
	        scroll.ContentLength = posY;
			maskTop.size.y = posY;
			maskTop.transform.localPosition = Vector3.up * posY * 0.5f;
			maskTop.Build ();
			maskBottom.size.y = posY;
			// Each mask is as tall as the content. The top mask's centre is half that height above
			// the origin. The bottom mask is placed below the visible area. For example, 1.9 with
			// a visible length of 3 puts the top at 0.95 and the bottom at -3.95.
			maskBottom.transform.localPosition = Vector3.down * ((posY * 0.5f) + scroll.VisibleAreaLength);
			maskBottom.Build ();
			elementPref.gameObject.SetActive (false);

		}
	}
}
