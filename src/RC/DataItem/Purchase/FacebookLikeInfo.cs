/*
 * Free offer that pays GameCoins once for visiting the game's Facebook page. A PlayerPrefs key
 * records the claim, and its presence hides the offer afterward.
 */
using RC.Currency;
using UnityEngine;

namespace RC.DataItem.Purchase
{
    public class FacebookLikeInfo : PurchaseInfo
    {
		public FacebookLikeInfo(CurrencyItem gameCoins) : base(CoreDataShop.PurchaseType.FACEBOOK_LIKE, "icon_shop_facebook", TextPresets.FACEBOOK_LIKE, TextPresets.COINS_FACEBOOK_LIKE_DESCRIPTION, gameCoins)
        {
        }

        public override bool Available()
        {
            return !PlayerPrefs.HasKey("likedOnFacebook");
        }

        public override void PurchaseAction()
        {
            // The flag is written before the reward and the URL open, so the offer disappears even
            // if the page never opens.
            PlayerPrefs.SetInt("likedOnFacebook", 1);
            CompleteAction();

            Application.OpenURL(URLPresets.Facebook_Like_RoverCraft);
        }
    }
}
