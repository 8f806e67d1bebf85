/*
 * Offer window that sells the COINS_PACK_2 purchase with a note that ads will be removed. It
 * follows the same static template pattern as the other offers. While enabled, it listens to the
 * buy button and to two NativeSDK events: a price load refreshes the price text, and a store
 * callback closes the window. All three handlers are removed on disable.
 */
using UnityEngine;
using RC.SDK;

namespace RC.UI
{
	public class StopADSOffer : BaseWindow 
	{
		[SerializeField] private SimpleBtn btnBuy;
		[SerializeField] private tk2dTextMesh btnText;
		[SerializeField] private tk2dTextMesh annotationText;

		private static StopADSOffer instanceCache;
		public static StopADSOffer instance{get{return instanceCache;}}

		private StopADSOffer(){}

		/// <summary>
		/// Returns null until an instance has cached itself in Awake.
		/// </summary>
		public static StopADSOffer Instantiate(Vector3 localPosition, Transform parentTransform = null)
		{
			if(instanceCache!=null)
			{
				var newElement = GameObject.Instantiate(instanceCache);
				newElement.transform.parent = parentTransform;
				newElement.transform.localPosition = localPosition;
				newElement.gameObject.SetActive(true);
				return newElement;
			}
			else
			{
				return null;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			if(instanceCache == null)
			{
				instanceCache = this.gameObject.GetComponent<StopADSOffer>();
			}
			
			this.gameObject.SetActive(false);
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			updatePlaneTextAndPrice();
			
			btnBuy.OnButtonClick += buyAction;
			NativeSDK.ShopPriceWasLoaded += shopPriceWasLoadedAction;
			NativeSDK.StoreSendCallbackEvent += storeSendCallbackEvent;
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			
			btnBuy.OnButtonClick -= buyAction;
			NativeSDK.ShopPriceWasLoaded -= shopPriceWasLoadedAction;
			NativeSDK.StoreSendCallbackEvent -= storeSendCallbackEvent;
		}

		private void buyAction(object sender)
		{
			// Starts the purchase through its own entry; the window stays open until the store
			// callback event arrives.
			CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_2].PurchaseAction();
		}

		private void shopPriceWasLoadedAction()
		{
			updatePlaneTextAndPrice();
		}

		private void storeSendCallbackEvent()
		{
			CloseSplash();
		}
		
		public override void CloseSplash()
		{
			if(SplashController.Instance != null)
			{
				SplashController.Instance.CloseSplash(splashName);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		protected override void menuUIItemClick()
		{
			//none
		}

		private void updatePlaneTextAndPrice()
		{
			// The price is shown only when the purchase exists and is an in-app purchase;
			// otherwise the button keeps its previous text. NativeStore formats the price by
			// product id, and this method runs again whenever prices finish loading.
			if(CoreDataShop.Purchases.ContainsKey(CoreDataShop.PurchaseType.COINS_PACK_2))
			{
				var purchaseInfo = CoreDataShop.Purchases[CoreDataShop.PurchaseType.COINS_PACK_2] as DataItem.Purchase.InApplicationPurchaseInfo;
				if(purchaseInfo != null)
				{
					string priceText = NativeStore.Instance.GetFormattedPriceByProductID(purchaseInfo.ProductID);
					btnText.text = priceText;
				}
			}

			annotationText.text = TextPresets.Get(TextPresets.Ads_will_be_removed);
		}
	}
}
