/*
 * Shop screen that shows equipment as PlaneGetEquipment cards in a horizontally scrolling tk2d
 * area, one category at a time. Cards are built on the first SortShopContentByType call: items
 * from CoreDataShop are split by currency, sorted by price, filtered by lock, ownership and
 * special event, instantiated hidden, and subscribed to buyAction. Later calls rebuild every card
 * only when allPanelsWasInstance finds an eligible item with no card. Each call hides all cards,
 * lays out the matching ones from left to right, sizes the scroll content, centers it when it fits
 * the screen, and rebuilds the scroll collider one frame later. Card clicks either buy an item
 * through CurrencyManager or equip one already owned, so that within an equipment type only one
 * card is in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using RC.Currency;
using RC.DataItem;
using RC.SDK;



namespace RC.UI
{
    using Core = CoreDataShop;

    public class SplashEquipmentShop : SplashShopBase
    {
        #region EXPOSE TO EDITOR FIELD

        [SerializeField]
        private	PlaneGetEquipment planeGetEquipmentPref;

        [SerializeField]
        private Transform trAnchorLoverLeft;

        [SerializeField]
        private Transform trAnchorMiddleLeft;

        [SerializeField]
        private Transform trAnchorUpperRight;

        [SerializeField]
        private Transform trScrollingContent;

        [SerializeField]
        private Transform trScrollingContentOffset;

        [SerializeField]
        private tk2dUIScrollableArea scrollableAreaController;

        [SerializeField]
        private BoxCollider scrollAreaCollider;

        [SerializeField]
        private tk2dUIItem btnReturn;
        #endregion

        /// <summary>
        /// Every live card; each has buyAction subscribed, which is removed in OnDestroy and before
        /// a rebuild.
        /// </summary>
        private List<PlaneGetEquipment> allPlane = new List<PlaneGetEquipment>();
        /// <summary>
        /// Set once the first build finishes and never reset, so later sorts take the rebuild check
        /// instead.
        /// </summary>
        private bool isInited = false;
        #region OTHER PARAM
        /// <summary>
        /// Added once to the content anchor's x in Start.
        /// </summary>
        private float scrollingContentOffset = 0f;
        /// <summary>
        /// Anchor position captured in Awake before any layout; each sort restores it, and the
        /// left-anchored case keeps it.
        /// </summary>
        private Vector3 startPosition;
        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();

            foreach(var plane in allPlane)
            {
                plane.BtnClick -= buyAction;
            }

        }

        /// <summary>
        /// The position is read before the object deactivates itself, so the splash begins hidden
        /// with its original anchor position stored.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            startPosition = trScrollingContentOffset.localPosition;

            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            configurateDefaultPositionOfElement();
        }

        /// <summary>
        /// The return handler is added on each enable and removed in OnDisable, so it never stacks;
        /// every card turns back to its front face.
        /// </summary>
        protected override void OnEnable()
        {
            btnReturn.OnRelease += returnBtnClick;

            if (shopButtonContainer != null)
                shopButtonContainer.gameObject.SetActive(true);

            foreach(PlaneGetEquipment plane in allPlane)
            {
                plane.SetFrontSide();
            }
        }

        /// <summary>
        /// Removes the return handler, may open the shop tutorial, and refreshes the "new" label on
        /// every card before hiding the button container.
        /// </summary>
        protected override void OnDisable()
        {
            btnReturn.OnRelease -= returnBtnClick;

            ShowShopTutorial();

            foreach (PlaneGetEquipment plane in allPlane)
            {
                plane.UpdateNewLabel();
            }

            if (shopButtonContainer != null)
                shopButtonContainer.gameObject.SetActive(false);
        }

        private void configurateDefaultPositionOfElement()
        {
            trScrollingContentOffset.localPosition = new Vector3(trScrollingContentOffset.localPosition.x + scrollingContentOffset, trScrollingContentOffset.localPosition.y, trScrollingContentOffset.localPosition.z);

        }

        private void instantiateShopContent()
        {
            var offsetContent = 0.0f;
            var planeCount = 0;

            var sortedEquipList = new List<EquipmentData>();
            var coinsEquip = new List<EquipmentData>();
            var gemsEquip = new List<EquipmentData>();
            var tokensEquip = new List<EquipmentData>();

            // Only TOKENS and COINS items are kept; items in any other currency are dropped here.
            foreach (var eq in Core.AllEquipComplect)
            {
                if (eq.Value.CurType == CurrencyType.TOKENS)
                {
                    tokensEquip.Add(eq.Value);
                }
                else if (eq.Value.CurType == CurrencyType.COINS)
                {
                    coinsEquip.Add(eq.Value);
                }
                else
                {
                    // ignore gems
                }
            }

            // Both lists are in ascending price order; List.Sort is not stable, so items with
            // equal prices can come out in any order.
            tokensEquip.Sort((EquipmentData firstPair, EquipmentData nextPair) => { return firstPair.Price.CompareTo(nextPair.Price); });
            coinsEquip.Sort((EquipmentData firstPair, EquipmentData nextPair) => { return firstPair.Price.CompareTo(nextPair.Price); });

            // Tokens come before coins, e.g. token items priced 5 and 20 and coin items priced 100
            // and 300 give the order 5, 20, 100, 300.
            sortedEquipList.AddRange(tokensEquip);
            sortedEquipList.AddRange(coinsEquip);

            foreach (var equipment in sortedEquipList)
            {                
                // Locked items are left out unless already purchased.
                if (Core.IsLockedBuyEquip(equipment.ID) && !Core.ListPurchasedEquipmentId.Contains(equipment.ID))
                    continue;

                // Token items show only while "Xmas2015" is among ActiveSpecialEvents, unless
                // already purchased.
                if (!CoreData.ActiveSpecialEvents.Contains("Xmas2015") && Core.AllEquipComplect[equipment.ID].CurType == CurrencyType.TOKENS && !Core.ListPurchasedEquipmentId.Contains(equipment.ID))
                    continue;

                //create plane
                var plane = GameObject.Instantiate(planeGetEquipmentPref) as PlaneGetEquipment;
                plane.transform.parent = trScrollingContent;
                // Temporary position only; SortShopContentByType places every shown card again.
                plane.transform.localPosition = new Vector3(planeCount * plane.TotalWidth, 0.0f, 0.0f);
                
                //assign category
                switch (equipment.PackType)
                {
                    case Core.EquipmentPackType.cockpit:
                        plane.category = PlaneGetEquipment.PlaneCategory.cockpits;
                        break;
                    case Core.EquipmentPackType.helmet:
                    case Core.EquipmentPackType.top_part:
                    case Core.EquipmentPackType.bottom_part:
                        plane.category = PlaneGetEquipment.PlaneCategory.clothes;
                        break;
                }

                //set content
                plane.SetContent(equipment.Price, equipment.PackType, equipment.ID, equipment.Name, equipment.CurType);

                //plane already purchased
                if (Core.ListPurchasedEquipmentId.Contains(equipment.ID))
                {
                    plane.SetPurchasedState();
                    if (Core.ActiveEquipmentPack.ContainsKey(equipment.PackType) && Core.ActiveEquipmentPack[equipment.PackType] == equipment.ID)
                    {
                        plane.SetUseState();
                    }
                }

                //set action for button
                plane.BtnClick += new EventHandler(buyAction);

                //set front side
                plane.SetFrontSide();

                allPlane.Add(plane);

                // Cards stay hidden until a sort activates the ones in the requested category.
                plane.gameObject.SetActive(false);
                offsetContent += plane.TotalWidth;
                planeCount++;
            }

            isInited = true;
        }

        /// <summary>
        /// Builds the cards on first use, or rebuilds all of them when an eligible item lacks a
        /// card, then shows only the cards of the given category. Example: three matching cards
        /// with Width 2, Border 0.5 and TotalWidth 3 land at x 1.5, 4.5 and 7.5, and the content
        /// length becomes 9 plus the prefab's Border, so 9.5.
        /// </summary>
        public void SortShopContentByType(PlaneGetEquipment.PlaneCategory category)
        {
            if (!isInited)
            {
                instantiateShopContent();
            }
            else
            {
                if (!allPanelsWasInstance())
                {
                    // Object.Destroy takes effect at the end of the frame, but the cards are
                    // unsubscribed and removed from allPlane at once, so the rebuild starts from
                    // an empty list.
                    foreach (var plane in allPlane)
                    {
                        plane.BtnClick -= buyAction;
                        UnityEngine.Object.Destroy(plane.gameObject);                                            //destroy instance
                    }

                    allPlane.Clear();

                    instantiateShopContent();
                }
            }

            var arrangeItemCount = 0;
            var offsetContentInPixel = 0.0f;

            //configurate scroll panel
            scrollableAreaController.ContentLength = 0;
            trScrollingContentOffset.localPosition = startPosition;

            //disable all panels from content
            for (int pl = 0; pl < allPlane.Count; pl++)
            {
                PlaneGetEquipment equip = allPlane[pl];
                equip.gameObject.SetActive(false);
            }

            // The filter runs lazily inside the loop below and keeps the allPlane order: tokens
            // first, then coins, each by price.
            var enumeratorOfFitcherPanel = allPlane.Where(_pln => _pln.category == category);

            //place equipment
            foreach (var plane in enumeratorOfFitcherPanel)
            {
                // Each card is moved right by half its width plus its border, so cards sit one
                // TotalWidth apart, starting from that offset.
                var orientation = plane.Width / 2.0f + plane.Border;

                plane.gameObject.SetActive(true);
                plane.transform.parent = trScrollingContent;
                plane.transform.localPosition = new Vector3(arrangeItemCount * plane.TotalWidth + orientation, 0.0f, 0.0f);

                offsetContentInPixel += plane.TotalWidth;
                ++arrangeItemCount;
            }
            offsetContentInPixel += planeGetEquipmentPref.Border;


            // Converts the screen width from pixels to world units and subtracts the anchor's x,
            // which was just reset to startPosition. Example: 1920 / (100 × 1) = 19.2, and with an
            // x of 0.6 the visible length is 18.6.
            scrollableAreaController.VisibleAreaLength = ((CameraConfig.ScreenWidth) / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor)) - trScrollingContentOffset.localPosition.x;
            scrollableAreaController.ContentLength = offsetContentInPixel;

            // Content shorter than the view is centered: the parent anchor moves to middle-center
            // and the content shifts left by half its length, e.g. 9.5 gives x = -4.75. Longer
            // content is anchored middle-left at the start position so that it scrolls.
            if (scrollableAreaController.ContentLength < scrollableAreaController.VisibleAreaLength)
            {
                trScrollingContentOffset.parent.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
                trScrollingContentOffset.localPosition = new Vector3(-scrollableAreaController.ContentLength / 2.0f, 0.0f, 0.0f);
            }
            else
            {
                trScrollingContentOffset.parent.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.MiddleLeft;
                trScrollingContentOffset.localPosition = startPosition;
            }


            // Runs after a one-frame wait so that the anchor change above is applied to the
            // parent's position before the collider reads it.
            StartCoroutine(ReconstructCollider());


        }

        private System.Collections.IEnumerator ReconstructCollider()
        {
            yield return null;
            // The collider spans the screen width in world units and the card height. Its center x
            // cancels the parent's x, so it stays over the screen wherever the anchor moved the
            // parent.
            scrollAreaCollider.size = new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), planeGetEquipmentPref.Height, 0.05f);
            scrollAreaCollider.center = new Vector3(-trScrollingContentOffset.parent.localPosition.x, scrollAreaCollider.center.y, scrollAreaCollider.center.z);
        }

        /// <summary>
        /// The sender is cast to PlaneGetEquipment, so any other sender throws
        /// InvalidCastException. A default card is bought when affordable and then equipped;
        /// otherwise a message box shows its price. A purchased card is equipped. A card already in
        /// use does nothing.
        /// </summary>
        private void buyAction(object sender, EventArgs e)
        {
            var plane = (PlaneGetEquipment)sender;

            switch (plane.planeState)
            {
                case PlaneGetEquipment.PlaneState.Def:
                {
                    if (CurrencyManager.CanBuy(plane.gameCoins, plane.CurrencyType))
                    {
                        Core.PurchaseEquipment(plane.equipmentID);
                        plane.SetPurchasedState();

                        CurrencyManager.Buy(plane.gameCoins, plane.CurrencyType, global::RC.Currency.CurrencyManager.REASON_OF_CHANGE.buy_equipment);

                        // log event
                        Analytics.Instance.LogEventBuyUpgradeItem(plane.equipmentID, 0);

                        //set save
                        updateStateAllPlane(plane);

                        KiipSDK.SaveMoment(KiipSDK.cloth_purchase, splashName.ToString());
                    }
                    else
                    {
                        MessageBox.instance.showMessageBox(new CurrencyItem(plane.gameCoins, plane.CurrencyType));
                    }
                }
                break;
                case PlaneGetEquipment.PlaneState.Purchased:
                {
                    updateStateAllPlane(plane);

                }
                break;
                case PlaneGetEquipment.PlaneState.Use:
                {


                }
                break;
            }
        }

        private void returnBtnClick()
        {
            menuUIItemClick();
        }

        /// <summary>
        /// Goes through every eligible item in CoreDataShop and returns false at the first one with
        /// no card, true when each has a card.
        /// </summary>
        private bool allPanelsWasInstance()
        {
            // check equipment have instance in list
            foreach(var poolEq in CoreDataShop.AllEquipComplect)
            {
                if (CoreDataShop.IsLockedBuyEquip(poolEq.Key) && !CoreDataShop.ListPurchasedEquipmentId.Contains(poolEq.Key))
                    continue;

                if (!CoreData.ActiveSpecialEvents.Contains("Xmas2015") && poolEq.Value.CurType == CurrencyType.TOKENS && !CoreDataShop.ListPurchasedEquipmentId.Contains(poolEq.Key))
                    continue;

                var isInstance = false;
                foreach(var allPlEq in allPlane)
                {
                    if(allPlEq.equipmentID == poolEq.Key)
                    {
                        isInstance = true;
                        break;
                    }
                }
                if (!isInstance) return false;
            }
            return true;
        }

        /// <summary>
        /// Any in-use card of the same equipment type goes back to purchased before this one is
        /// activated in CoreDataShop and marked in use, so one card per type stays in use.
        /// </summary>
        private void updateStateAllPlane(PlaneGetEquipment plane)
        {
            foreach (var poolPlane in allPlane)
            {
                if (poolPlane.equipmentType == plane.equipmentType && poolPlane.planeState == PlaneGetEquipment.PlaneState.Use)
                {
                    poolPlane.SetPurchasedState();
                }
            }

            CoreDataShop.ActivateEquipmentPack(plane.equipmentType, plane.equipmentID);
            plane.SetUseState();
        }

    }
}
