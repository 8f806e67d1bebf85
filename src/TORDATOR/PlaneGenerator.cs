/*
 * Base for scrolling lists of pooled planes, set up in two phases. Awake queues initialization
 * with SequenceInitializer and deactivates the object. initialization first lets the subclass
 * write the plane count and visible length into a PreGenerationInfo, then builds the Pool and
 * ScrollManager from those values and swaps data to the scroll manager. From then on, the same
 * protected properties read and write live scroll state. While enabled, scroll, press and release
 * input goes to the scroll manager, and a change in the pool's count refills and repositions each
 * plane through the overridable hooks.
 */
using System;
using DG.Tweening;
using UnityEngine;
using RC.UI;

namespace TORDATOR{
	public class PlaneGenerator<T> : MonoBehaviour where T : BasePlane {
		
		[Header("PlaneGenerator"), SerializeField] protected bool snapping;
		[SerializeField] protected float sensitivity = 0.25f;
		[SerializeField] protected bool enterAndExitAnimation;
		[SerializeField] protected float enterAndExitLines = 0.5f;
		[Header("Necessarily"), SerializeField] Transform container;
		[SerializeField] tk2dUIScrollableArea scroll;
		[SerializeField] protected T planePref;
		[SerializeField] protected tk2dUIItem uiItemOfScroll;
		[Header("Optional"), SerializeField] protected Transform contentOffset;
		[SerializeField] protected ScrollDots scrollDotsCache;

		/// <summary>
		/// Read once in Awake to queue initialization, so it must be set before then.
		/// </summary>
		protected SequenceInitializer.Priority priorityOfInitialization = SequenceInitializer.Priority.second;
		
		/// <summary>
		/// Holds a PreGenerationInfo until the scroll manager exists, then the scroll manager
		/// itself.
		/// </summary>
		GenerationData data;
		protected int numberOfPlanes {
			get { return data.NumberOfPlanes; }
			set { data.NumberOfPlanes = value; }
		}
		
		protected float visibleAreaLength {
			get { return data.VisibleAreaLength; }
			set { data.VisibleAreaLength = value; }
		}
		
		protected int numberOfDotPage {
			get { return scrollDotsCache != null ? scrollDotsCache.NumberOfDotPage : 0; }
			set { if(scrollDotsCache != null) scrollDotsCache.NumberOfDotPage = value; }
		}

		Pool<T> planesCache;
		protected Pool<T> planes {
			get { return getPostGenerationVariable(ref planesCache); }
		}
		
		ScrollManager<T> scrollManagerCache;
		protected ScrollManager<T> scrollManager {
			get { return getPostGenerationVariable(ref scrollManagerCache); }
		}

		public ScrollDots scrollDots {
			get { return scrollDotsCache; }
		}

		bool preGenerationComplateCache;
		protected bool preGenerationComplate {
			get { return preGenerationComplateCache; }
		}

		bool postGenerationComplateCache;
		protected bool postGenerationComplate {
			get { return postGenerationComplateCache; }
		}

		void Awake() {
			SequenceInitializer.AddInitialization(priorityOfInitialization, gameObject.name+" initialization", initialization);
			gameObject.SetActive(false);
		}

		protected virtual void OnEnable() {
			scroll.OnScroll += onScroll;
			uiItemOfScroll.OnUp += onUp;
			uiItemOfScroll.OnDown += onDown;
		}

		protected virtual void OnDisable() {
			scroll.OnScroll -= onScroll;
			uiItemOfScroll.OnUp -= onUp;
			uiItemOfScroll.OnDown -= onDown;
		}

		void OnDrawGizmos() {
			// The start of the current view in content space is Value times the scrollable range.
			// The two lines mark enterAndExitLines plus half a plane beyond each edge of the view.
			Vector3 localPosition = new Vector3(scroll.Value * (scroll.ContentLength - scroll.VisibleAreaLength), CameraConfig.ScreenHeightPerUnits / 2);
			Vector3 start0 = scroll.contentContainer.transform.position + localPosition;
			Vector3 end0 = start0 + CameraConfig.ScreenHeightPerUnits * Vector3.down;
			Vector3 offset0 = (enterAndExitLines + planePref.TotalWidth / 2) * Vector3.left;
			Vector3 offset2 = (enterAndExitLines + scroll.VisibleAreaLength + planePref.TotalWidth / 2) * Vector3.right;
			Gizmos.DrawLine(start0 + offset0, end0 + offset0);
			Gizmos.DrawLine(start0 + offset2, end0 + offset2);
		}

		void initialization(){
			var generationData = new PreGenerationInfo ();
			generationData.visibleAreaLength = scroll.VisibleAreaLength;
			// Set before the subclass hook runs, so the hook already sees pre-generation as
			// complete.
			preGenerationComplateCache = true;
			data = generationData;
			preGenerationInitialize();
			if(scrollDotsCache != null) scrollDotsCache.UpdateScrollDots(scroll.Value);
			planesCache = new Pool<T>(planePref, true);
			planesCache.OnCountChanged += updatePlanes;
			scrollManagerCache = new ScrollManager<T>(scroll, planesCache, enterAndExitLines);
			scrollManagerCache.initialize(generationData.numberOfPlanes, generationData.visibleAreaLength, generationData.scrollPosition, generationData.setter);
			data = scrollManagerCache;
			postGenerationInitialize();
			postGenerationComplateCache = true;
		}
		
		T1 getPostGenerationVariable<T1> (ref T1 t) {
			// Only logs; the null is still returned to the caller.
			if(t == null) {
				Debug.LogError("PlaneGenerator.planes and PlaneGenerator.scrollManager can only be used after planes are generated");
			}
			return t;
		}
		
		protected virtual void preGenerationInitialize () {}
		
		protected virtual void postGenerationInitialize () {}
		
		protected virtual void setContentOfPlane (T plane, int index) {}
		
		protected virtual void setPositiontOfPlane (T plane, int index) {
			plane.transform.parent = container;
			// Planes sit side by side along x: with a plane size of 3, index 2 goes to x = 6.
			plane.transform.localPosition = new Vector3(scrollManagerCache.TotalSizeOfPlane * index, 0, 0);
			plane.gameObject.SetActive(true);
		}

		protected void saveScrollPosition(float scrollPosition, Action <float> setter) {
			data.SaveScrollPosition(scrollPosition, setter);
		}
		
		protected void calculateMaximumVisibleArea () {
			// Counts the whole planes that fit the screen width, capped at numberOfPlanes, and
			// centres them with contentOffset. A screen width of 10 and a plane length of 3, with
			// at least three planes, give max 3, a visible length of 6 and an x offset of -3.
			float planeLength = scroll.scrollAxes == tk2dUIScrollableArea.Axes.XAxis ? planePref.TotalWidth : planePref.TotalHeight;
			int max = Mathf.Min((int)(CameraConfig.ScreenWidthPerUnits / planeLength), numberOfPlanes);
			visibleAreaLength = max * planeLength - planeLength;
			if(contentOffset == null) {
				return;
			}
			contentOffset.localPosition = new Vector3(-(max / 2.0f - 0.5f) * planeLength, 0, contentOffset.localPosition.z);
		}
		
		protected virtual void onScroll (tk2dUIScrollableArea scroll) {
			scrollManagerCache.UpdateVisiblePlanes(enterAndExitAnimation);
			if(scrollDotsCache != null) scrollDotsCache.UpdateScrollDots(scroll.Value);
		}

		protected virtual void onDown () {
			scrollManagerCache.KillAnimation();
		}

		protected virtual void onUp () {
			// On release, the scroll manager picks the current plane from the scroll position,
			// given sensitivity and the snapping flag.
			scrollManagerCache.FindeCurrentPlane(scrollManagerCache.ScrollPosition, true, sensitivity, snapping);
		}

		void updatePlane (T plane, int index) {
			setContentOfPlane(plane, index);
			setPositiontOfPlane(plane, index);
		}

		void updatePlanes (object obj) {
			// Runs when the pool's count changes; each plane gets its content first, then its
			// position.
			planes.Update (updatePlane);
		}
	}
}
