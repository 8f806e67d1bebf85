/*
 * Base class for shop offers: it holds display data and the currency reward and defines the hooks
 * that subclasses override. Setting GameCoins raises onUpdate only when the value changes.
 * CompleteAction adds the reward through CurrencyManager and then raises onComplete. By default an
 * offer is unavailable and PurchaseAction does nothing.
 */
using System;
using RC.Currency;
using UnityEngine;
using RC.SDK;

namespace RC.DataItem.Purchase
{
	public class PurchaseInfo
	{
		public CoreDataShop.PurchaseType PurchaseType;
		public string AnnotationCode;
		public string SpriteName;
		public string ButtonTextCode;
		private CurrencyItem gameCoinsCached;

		public PurchaseInfo( CoreDataShop.PurchaseType purchaseType, string spriteName, string buttonTextCode, string annotationCode, CurrencyItem gameCoins)
		{
			PurchaseType = purchaseType;
			AnnotationCode = annotationCode;
			SpriteName = spriteName;
			ButtonTextCode = buttonTextCode;
			// This goes through the property setter, so onUpdate can fire during construction.
			// That is harmless because field initializers have already set onUpdate to an empty
			// delegate before the constructor body runs.
			GameCoins = gameCoins;
		}

		public virtual CurrencyItem GameCoins
		{
			get {return gameCoinsCached;}
			set
			{
				if( ! value.Equals( gameCoinsCached))
				{
					gameCoinsCached = value;
					onUpdate( this, EventArgs.Empty);
				}
			}
		}

		public virtual bool Available()
		{
			return false;
		}

		public virtual void PurchaseAction()
		{
			
		}

		public EventHandler onComplete = delegate {};

        public EventHandler onUpdate = delegate { };

		public virtual void CompleteAction()
		{
            // Adds GameCoins before raising onComplete, so completion listeners see the updated
            // balance.
            CurrencyManager.AddMoney(GameCoins, CurrencyManager.REASON_OF_CHANGE.provide_purchase);
			onComplete( this, EventArgs.Empty);
		}
	}
}
