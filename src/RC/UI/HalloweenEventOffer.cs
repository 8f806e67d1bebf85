/*
 * Window that offers the Halloween 2016 event once, from the main menu; its open button closes the
 * window and then moves to the event page.
 */
using UnityEngine;

namespace RC.UI{
public class HalloweenEventOffer : BaseWindow {
	[SerializeField]
	private SimpleBtn btn_open;
	
	protected override void Awake(){
		base.Awake();
		
		gameObject.SetActive(false);
	}

	public bool showOpenButton{
		set{
			btn_open.gameObject.SetActive( value );
		}
	}

	protected override void OnEnable(){
		base.OnEnable();

		btn_open.OnButtonClick += openAction;
	}
	
	protected override void OnDisable(){
		base.OnDisable();
		btn_open.OnButtonClick -= openAction;
	}

	/// <summary>
	/// The PlayerPrefs flag is written before the splash is registered, so the offer appears at
	/// most once per device, even if the player dismisses it.
	/// </summary>
	public static bool ShowHalloweenEventOffer() {
		if( TORDATOR.PageController.CurrentPage != TORDATOR.Pages.Id.MainMenu ){
			return false;
		}
		if (!CoreData.EventActive ("Halloween2016")) {	return false; }
		if(PlayerPrefs.HasKey("Halloween2016EventOffer")){
			return false;
		}
		PlayerPrefs.SetInt("Halloween2016EventOffer",1);
		
		SplashController.Instance.RegisterOpenedSplash (SplashController.SplashNames.HalloweenEventOffer);
		return true;
	}
	
	private void openAction(object sender){
		CloseSplash();

		TORDATOR.PageController.MoveToPageFunc( TORDATOR.Pages.Instance.HalloweenEvent );
	}
}
}
