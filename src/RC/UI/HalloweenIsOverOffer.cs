/*
 * Shows the end-of-Halloween message and hands out rank rewards. Either
 * Halloween2016OnEventComplete or the tournament lookup stores a rank in the static
 * staticPosition. While a gift-tries key exists, Halloween2016EventIsCompleted runs once per
 * session: it waits for Game Center to connect, asks HalloweenActivityManager for tournament data,
 * then opens the window with the player's place. OnEnable moves the static rank into the instance
 * and resets it, and closing the window grants items by rank.
 */
using UnityEngine;

namespace RC.UI{
public class HalloweenIsOverOffer : BaseWindow {
	[SerializeField]
	private SimpleBtn btn_ok;
	[SerializeField]
	private ShadowTextMesh textContent;
	
	private const int TOP_5 = 5;
	private const int TOP_1000 = 1000;
	
	/// <summary>
	/// Rank sentinels: a negative value means no window, 0 shows the ended text without gifts, and
	/// a positive value is a tournament place.
	/// </summary>
	public const int DONT_SHOW = -1;
	public const int SHOW_WITHOUT_GIFTS = 0;
	
	private static int staticPositionCache = DONT_SHOW;
	/// <summary>
	/// Limits the gift check in Halloween2016EventIsCompleted to once per session.
	/// </summary>
	public static bool needCheckHalloweenIsOverOffer = true;
	
	private static int staticPosition{
		get{
			return staticPositionCache;
		}
		set{
			Debug.Log("HalloweenIsOverOffer.staticPosition_set() (548e5a-10) staticPositionCache : "+ staticPositionCache +", value : "+ value);
			staticPositionCache = value;
		}
	}

	private int position = DONT_SHOW;
	
	protected override void Awake(){
		base.Awake();
		
		gameObject.SetActive(false);
	}
	
	protected override void OnEnable(){
		base.OnEnable();
		
		btn_ok.OnButtonClick += closeWindowAction;
		
		// A negative rank closes the window at once. Otherwise the rank is consumed, so a later
		// enable without a new rank closes immediately.
		if (staticPosition < 0) {
			position = DONT_SHOW;

			CloseSplash();
		} else {
			position = staticPosition;
			staticPosition = DONT_SHOW;
			
			updateText ();
		}
	}
	
	protected override void OnDisable(){
		base.OnDisable();

		btn_ok.OnButtonClick -= closeWindowAction;
	}

	private void updateText(){
		// Place 0 gets the event-ended text; a positive place is substituted into the place text.
		string str = (position > 0) ?
			TextPresets.Get (TextPresets.HALLOWEEN2016_YOU_TOOK_SOME_PLACE).Replace (TextPresets.NUM, position.ToString ())
			: TextPresets.Get (TextPresets.HALLOWEEN2016_HALLOWEEN_HAS_ENDED);
		
		textContent.setText (str);
	}
	
	public static void Halloween2016OnEventComplete(DataItem.SpecialEventItem specialEventItem, bool wasActive){
		Debug.Log("HalloweenIsOverOffer.Halloween2016OnEventComplete() (548e5a-0)");
		// While gift tries remain, the tournament lookup decides the rank instead.
		if (PlayerPrefs.HasKey ("Halloween2016CanTakeGifts")) {
			Debug.Log("HalloweenIsOverOffer.Halloween2016OnEventComplete() (548e5a-1)");
			return;
		}
		Debug.Log("HalloweenIsOverOffer.Halloween2016OnEventComplete() (548e5a-2)");

		if (wasActive) {
			staticPosition 	= SHOW_WITHOUT_GIFTS;
		} else {
			staticPosition 	= DONT_SHOW;
		}
	}

	public static void Halloween2016EventIsCompleted(DataItem.SpecialEventItem specialEventItem){
		bool hasKey = PlayerPrefs.HasKey ("Halloween2016CanTakeGifts");
		Debug.LogFormat (
			"HalloweenIsOverOffer.Halloween2016EventIsCompleted() (548e5a-3) needCheckHalloweenIsOverOffer:{0}, hasKey:{1}",
			needCheckHalloweenIsOverOffer, hasKey
		);
		if( !needCheckHalloweenIsOverOffer 
		|| !hasKey)
		{	return; }
		
		needCheckHalloweenIsOverOffer = false;

		// Each call spends one try before the lookup: a stored 3 becomes 2, a stored 1 becomes 0,
		// and the next call then deletes the key.
		int numberOfTries = PlayerPrefs.GetInt ("Halloween2016CanTakeGifts", 0);
		
		Debug.Log("HalloweenIsOverOffer.Halloween2016EventIsCompleted() (548e5a-4) numberOfTries:"+ numberOfTries);
		if (numberOfTries <= 0) {	//delete all keys, because numberOfTries not exist or numberOfTries <= 0
			PlayerPrefs.DeleteKey ("Halloween2016CanTakeGifts");
			
			return;
		}
		
		PlayerPrefs.SetInt ("Halloween2016CanTakeGifts", numberOfTries-1);

		// If Game Center is not ready yet, the lookup waits for ConnectWasSuccess.
		if (RC.SDK.GameCenterManager.WasInit) {
			Debug.Log("HalloweenIsOverOffer.Halloween2016EventIsCompleted() (548e5a-5) SDK.GameCenterManager.WasInit : TRUE");
			tryGetPositionAfterInitGCAction();
		} else {
			tryGetPositionAfterInitGC = true;
			
			Debug.Log("HalloweenIsOverOffer.Halloween2016EventIsCompleted() (548e5a-6) SDK.GameCenterManager.WasInit : FALSE");
		}
	}
	
	static bool tryGetPositionAfterInitGCCache = false;
	private static bool tryGetPositionAfterInitGC{
		set{
			Debug.LogFormat("HalloweenIsOverOffer.tryGetPositionAfterInitGC_set() (548e5a-7) tryGetPositionAfterInitGCCache : {0}, value : {1}", tryGetPositionAfterInitGCCache, value);
			// Subscribing only when the value changes keeps at most one ConnectWasSuccess handler
			// attached.
			if (tryGetPositionAfterInitGCCache == value) {	return; }
			
			tryGetPositionAfterInitGCCache = value;
			
			if (value) {
				RC.SDK.GameCenterSDK.ConnectWasSuccess += tryGetPositionAfterInitGCAction;
			}else{
				RC.SDK.GameCenterSDK.ConnectWasSuccess -= tryGetPositionAfterInitGCAction;
			}
		}
	}
	private static void tryGetPositionAfterInitGCAction(){
		Debug.Log("HalloweenIsOverOffer.tryGetPositionAfterInitGCAction() (548e5a-8)");
		tryGetPositionAfterInitGC = false;

		if (!RC.SDK.GameCenterManager.WasInit) {
			Debug.Log("HalloweenIsOverOffer.tryGetPositionAfterInitGCAction() (548e5a-9) SDK.GameCenterManager.WasInit : FALSE");
			return;
		}
		
		tryGetPosition = true;
	}

	static bool tryGetPositionCache = false;
	private static bool tryGetPosition{
		set{
			Debug.LogFormat("HalloweenIsOverOffer.tryGetPosition_set() (548e5a-a) tryGetPositionCache : {0}, value : {1}", tryGetPositionCache, value);
			if (tryGetPositionCache == value) {	return; }
			
			tryGetPositionCache = value;
			
			// Handlers are attached before the data request, so a result is caught even if it is
			// raised during GetTournamentData.
			if (value) {
				HalloweenActivityManager.DataLoaded += tryGetPositionAction;
				HalloweenActivityManager.DataLoadFailed += failToGetPosition;
				HalloweenActivityManager.GetTournamentData();
			}else{
				HalloweenActivityManager.DataLoaded -= tryGetPositionAction;
				HalloweenActivityManager.DataLoadFailed -= failToGetPosition;
			}
		}
	}
	private static void tryGetPositionAction(){
		
		bool GCInit = RC.SDK.GameCenterManager.WasInit;
		bool HAInit = HalloweenActivityManager.WasInit;
		Debug.LogFormat("HalloweenIsOverOffer.tryGetPositionAction() (548e5a-b)  SDK.GameCenterManager.WasInit  : {0}, HalloweenActivityManager.WasInit : {1}",  GCInit, HAInit);
		tryGetPosition = false;
		
		// Missing initialisation, missing data or a missing own position all leave the window
		// hidden.
		if (!RC.SDK.GameCenterManager.WasInit || !HalloweenActivityManager.WasInit) {
			staticPosition = DONT_SHOW;
			return;
		}

		HalloweenTournament data = HalloweenActivityManager.Instance.HalloweenTournamentData;
		
		if( data == null )
		{	
			Debug.Log("HalloweenIsOverOffer.tryGetPositionAction() (548e5a-c) data : null");
			staticPosition = DONT_SHOW;
			return;
		}
		if (data.Position_My == null) {
			Debug.Log("HalloweenIsOverOffer.tryGetPositionAction() (548e5a-d) data.Position_My : null");
			staticPosition = DONT_SHOW;
			return;

		}
		Debug.LogFormat("HalloweenIsOverOffer.tryGetPositionAction() (548e5a-e) data.Position_My.Position : {0}", data.Position_My.Position);
		staticPosition = data.Position_My.Position;

		// Opens at once only when no other splash is on top; otherwise ShowHalloweenIsOverOffer
		// can open it later from the stored rank.
		if (SplashController.Instance.GetTopSplash () == null) {
			SplashController.Instance.RegisterOpenedSplash (SplashController.SplashNames.HalloweenIsOverOffer);
		}
	}

	private static void failToGetPosition(){
		// Clears the flag and detaches the handlers so a later request can subscribe again; the
		// stored rank is left unchanged.
		tryGetPosition = false; 
	}


	public static bool ShowHalloweenIsOverOffer() {
		Debug.LogFormat("HalloweenIsOverOffer.ShowHalloweenIsOverOffer() (548e5a-f) userPosition : {0}", staticPosition);
		if (staticPosition < 0) {
			return false;
		}

		SplashController.Instance.RegisterOpenedSplash (SplashController.SplashNames.HalloweenIsOverOffer);
		return true;
	}

	
	protected override void closeWindowAction(object sender){
		base.closeWindowAction (sender);

        // Once a positive place has been shown, deleting the key ends any further tries.
        if (position <= 0) {return; }
		PlayerPrefs.DeleteKey ("Halloween2016CanTakeGifts");

		HalloweenGift gift = SplashController.Instance.halloweenGift;
		
		// Example: place 3 grants items 612 and 611, shown one after the other; place 500 grants
		// 611 only; place 2000 grants nothing.
		if (position <= TOP_5) {
			CoreDataShop.PurchaseEquipment(611);
			CoreDataShop.PurchaseEquipment(612);
			
			gift.SetSprite ((int)612)
				.OnPressOk (() => {	gift.Close ();	})
				.OnHide (() => {
					gift.SetSprite ((int)611)
						.OnPressOk (() => {	gift.CloseSplash ();	})
						.Open ();
				})
				.OpenSplash ()
				;

		} else if (position <= TOP_1000) {
			CoreDataShop.PurchaseEquipment(611);
			gift.SetSprite ((int)611)
				.OnPressOk (() => {
					gift.CloseSplash ();
				})
				.OpenSplash ();
		}
	}
}
}
