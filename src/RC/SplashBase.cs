/*
 * Base for overlay windows. Enabling a window sets the game time scale to 0, and disabling it
 * restores the saved scale, raised to at least 1. Open and close requests go through
 * SplashController when an instance exists. Otherwise they go straight to show_ or
 * hide_thisIsServiceMethod, which use the DOEOpeningClosing tweener if present or else toggle the
 * GameObject. Awake positions the window and sizes its fade sprites and click collider to the
 * screen.
 */
using UnityEngine;

namespace RC{
public abstract class SplashBase : MonoBehaviour {
	[SerializeField]
	public bool hidePrevious = true;
	[SerializeField]
	public bool canBeClosedByBackButton = true;
	[SerializeField]
	protected tk2dSlicedSprite fadeSlicedSprite;
	[SerializeField]
	protected tk2dSlicedSprite mdlfadeSlicedSprite;
	[SerializeField]
	protected BoxCollider menuCollider;
	[SerializeField]
	protected tk2dUIItem menuUIItem;

	[SerializeField]
	public SplashController.SplashNames splashName;
	[SerializeField]
	private Vector3 positionOnScene;

	protected bool firstBuyActionIsValid = false;

	private const float MDL_FADE_SPRITE_WIDTH = 267.5f;
	protected float tmpTimeScale;
	//===================================
	private bool wasAnimationCheck = false;
	private DOEOpeningClosing tweenManagerCache;
	/// <summary>
	/// Looks the component up on every get until the setter runs; Awake sets it, and from then on
	/// the cached value is returned, even when it is null.
	/// </summary>
	protected DOEOpeningClosing tweenManager{
		get{
			if(!wasAnimationCheck){
				tweenManagerCache = GetComponent<DOEOpeningClosing>();
			}
			return tweenManagerCache;
		}
		set{
			tweenManagerCache = value;
			wasAnimationCheck = true;
		}
	}
	//===================================

	protected virtual void Awake(){
		tmpTimeScale = CoreDataOptions.GameTimeScale;

		tweenManager = GetComponent<DOEOpeningClosing>();
		moveSplashToDefPosition();

		resizeBgFade();
		resizeBgCollider();
	}
		
	protected virtual void OnEnable(){
		// Saves the current scale before pausing; if another splash has already paused the game,
		// the saved value is 0.
		tmpTimeScale = CoreDataOptions.GameTimeScale;
		CoreDataOptions.GameTimeScale = 0;
	}

	protected virtual void Start ()
	{
		if(menuUIItem != null)
			menuUIItem.OnClick += menuUIItemClick;
	}

	protected virtual void Update ()
	{
	}

	protected virtual void OnDisable ()
	{
		// A saved 0 is raised to 1, so closing the window restores a running speed instead of
		// keeping the game paused.
		if(tmpTimeScale < 1)
			tmpTimeScale = 1;

		CoreDataOptions.GameTimeScale = tmpTimeScale;
	}

	protected virtual void OnDestroy(){
		if(menuUIItem != null)
			menuUIItem.OnClick -= menuUIItemClick;
	}

	public virtual void ToggleSplash(){
		if (gameObject.activeSelf) {
			CloseSplash();
		} else {
			OpenSplash();
		}
	}

	public virtual void CloseSplash ()
	{
		// Closing a splash that is already inactive only logs a warning.
		if (gameObject.activeSelf) {
			if(SplashController.Instance != null){
				SplashController.Instance.CloseSplash (splashName);
			}else{
				hide_thisIsServiceMethod ();
			}
		} else {
			Debug.LogWarning("You try to close almost closed splash " + splashName);
		}
	}

	public virtual void OpenSplash ()
	{
		if (!gameObject.activeSelf) {
			if(SplashController.Instance != null){
				SplashController.Instance.RegisterOpenedSplash(splashName);
			}else{
				show_thisIsServiceMethod ();
			}
		} else {
			Debug.LogWarning("You try to open almost opened splash " + splashName);
		}
	}

	/// <summary>
	/// Returning true reports the back press as handled.
	/// </summary>
	public virtual bool AndroindBackButtonPress(){
		CloseSplash();
		return true;
	}

	public void show_thisIsServiceMethod ()
	{
		SDK.Analytics.Instance.LogEventOpenSomeWindow (splashName.ToString());

		if (tweenManager != null) {
			tweenManager.Open(); 
		} else {
			gameObject.SetActive (true);
		}
	}

	public void hide_thisIsServiceMethod ()
	{
		if (tweenManager != null) {
			tweenManager.Close();
		} else {
			gameObject.SetActive (false);
		}
	}

	protected virtual void menuUIItemClick () 
	{
		CloseSplash();
	}

	protected void moveSplashToDefPosition(){
		transform.localPosition = positionOnScene;
	}

	protected void resizeBgFade(){
		if (fadeSlicedSprite != null) {
			// The fade covers the screen in camera units: a 1920x1080 screen at zoom 2 gives
			// 960x540.
			fadeSlicedSprite.dimensions = new Vector2 (Mathf.Ceil (CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor),
				Mathf.Ceil (CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor));
		}
		
		if (mdlfadeSlicedSprite != null) {
			mdlfadeSlicedSprite.dimensions = new Vector2 (MDL_FADE_SPRITE_WIDTH,
				Mathf.Ceil (CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor));
		}
	}

	private void resizeBgCollider(){
		if (menuCollider != null) {
			// The collider size converts pixels to world units: a width of 1920 at 100 pixels per
			// meter and zoom 2 gives 9.6, with a fixed depth of 0.05.
			menuCollider.size = new Vector3 (CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor),
				CameraConfig.ScreenHeight / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor), 0.05f);
		}
	}
}
}
