/*
 * Scrollable shop of rover parts. On the first sort it builds one PlaneGetEquipment card per
 * unlocked part, token parts before coin parts, each group ordered by first non-null price.
 * SortShopContentByType then shows only the cards of one category, lays them out left to right and
 * sets the scroll lengths. Clicking a card runs buyAction, which checks the ownership limit and
 * currency, then either buys or opens the MessageBox prompt, and refreshes the card. Start sizes
 * the scroll collider and content offset from the card prefab.
 */
using UnityEngine;
using RC.RoverPart;
using System.Collections.Generic;
using System.Linq;
using RC.Currency;

namespace RC.UI
{
    public class SplashPartsShop : SplashShopBase
    {
        [SerializeField]
        private PlaneGetEquipment planeGetEquipmentPref;
        [SerializeField]
        private PartManager partManager;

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

        /// <summary>
        /// Half a card width plus its border once Start has run, and 2.1 until then.
        /// </summary>
        private float scrollingContentOffset = 2.1f;

        /// <summary>
        /// Every card built, in build order. Cards are never removed, only hidden.
        /// </summary>
        List<PlaneGetEquipment> allPlane = new List<PlaneGetEquipment>();

        #region awake

        protected override void Awake()
        {
            base.Awake();
            gameObject.SetActive(false);
        }

        #endregion

        #region Unity event function region

        protected override void OnEnable()
        {
            this.btnReturn.OnRelease += returnBtnClick;
            if (shopButtonContainer != null)
                shopButtonContainer.gameObject.SetActive(true);
            // Cards are turned to their front side and refreshed on each opening so they show
            // current data.
            foreach (PlaneGetEquipment plane in allPlane)
            {
                plane.SetFrontSide();
                plane.UpdateContent(plane.partType);
            }
        }

        protected override void Start()
        {
            base.Start();
            configurateDefaultPositionOfElement();
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void OnDisable()
        {
            this.btnReturn.OnRelease -= returnBtnClick;
            // ShowShopTutorial runs on every close, before the new-labels are updated.
            ShowShopTutorial();
            foreach (var plane in allPlane)
            {
                plane.UpdateNewLabel();
            }
            if (shopButtonContainer != null)
                shopButtonContainer.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            foreach (PlaneGetEquipment plane in allPlane)
            {
                // Detaches the buyAction handler each card got when it was built.
                plane.BtnClick -= buyAction;
            }
        }

        #endregion

        private void configurateDefaultPositionOfElement()
        {
            // Example: Width 4 and Border 0.5 give 2.5, and the content offset transform moves
            // right by that amount.
            scrollingContentOffset = planeGetEquipmentPref.Width / 2f + planeGetEquipmentPref.Border;
            trScrollingContentOffset.localPosition = new Vector3(trScrollingContentOffset.localPosition.x + scrollingContentOffset, trScrollingContentOffset.localPosition.y, trScrollingContentOffset.localPosition.z);
            // Collider width is the screen width in world units. For example, 1280 pixels at zoom
            // 1 and 100 pixels per unit give 12.8. Its height matches one card.
            scrollAreaCollider.size = new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), planeGetEquipmentPref.Height, 0.05f);
            // Centers the collider at the negative of the middle-left anchor's x.
            scrollAreaCollider.center = new Vector3(-trAnchorMiddleLeft.localPosition.x, scrollAreaCollider.center.y, scrollAreaCollider.center.z);
        }
        /// <summary>
        /// Set once instantiateShopContent has run, so cards are built only on the first sort.
        /// </summary>
        bool isInited;
        private void instantiateShopContent()
        {
            List<CoreDataShop.PartType> partTypeForInstantiate = new List<CoreDataShop.PartType>();
            List<CoreDataShop.PartType> partInCoinsType = new List<CoreDataShop.PartType>();
            List<CoreDataShop.PartType> partInTokensType = new List<CoreDataShop.PartType>();
            foreach (var part in GamePartData.AllParts)
            {
                foreach (CoreDataShop.PartType item in part.Value)
                {
                    // Parts priced in any currency other than COINS or TOKENS are left out. Token
                    // parts are added only while a specific special event is active.
                    switch (partManager.GetPartPref(item).Info.Currency)
                    {
                        case CurrencyType.COINS:
                            partInCoinsType.Add(item);
                            break;
                        case CurrencyType.TOKENS:
                            if (CoreData.ActiveSpecialEvents.Contains("Xmas2015"))
                            {
                                partInTokensType.Add(item);
                            } 
                            break;
                        default:
                            break;
                    }
                }
            }
            // Ascending by FirstNotNullPrice within each currency group. The token group is then
            // placed ahead of the coin group.
            partInCoinsType.Sort(delegate(CoreDataShop.PartType firstPair, CoreDataShop.PartType nextPair)
            {
                return CoreDataShop.AllParts[firstPair].FirstNotNullPrice.CompareTo(CoreDataShop.AllParts[nextPair].FirstNotNullPrice);
            });

            partInTokensType.Sort(delegate(CoreDataShop.PartType firstPair, CoreDataShop.PartType nextPair)
            {
                return CoreDataShop.AllParts[firstPair].FirstNotNullPrice.CompareTo(CoreDataShop.AllParts[nextPair].FirstNotNullPrice);
            });
            //order, sorting parts from shop on coins and tokens
            partTypeForInstantiate.AddRange(partInTokensType);
            partTypeForInstantiate.AddRange(partInCoinsType);

            float totalContentLenght = 0;
            int idx = 0;
            foreach (CoreDataShop.PartType partType in partTypeForInstantiate)
            {
                //check not add lock part on shop
                if (CoreDataShop.IsLockedShowPart(partType)) continue;
                //add part on shop content
                PlaneGetEquipment plane = Instantiate(planeGetEquipmentPref) as PlaneGetEquipment;
                plane.transform.parent = trScrollingContent;
                // Position comes from the index: a TotalWidth of 5 puts cards at x 0, 5 and 10.
                plane.transform.localPosition = new Vector3(idx * plane.TotalWidth, 0, 0);

                // Wheel and Box map to their own tabs; every other category falls into utils.
                switch (partManager.GetPartPref(partType).Info.Category)
                {
                    case CoreDataShop.PartCategory.Wheel:
                        plane.category = PlaneGetEquipment.PlaneCategory.wheels;
                        break;
                    case CoreDataShop.PartCategory.Box:
                        plane.category = PlaneGetEquipment.PlaneCategory.frames;
                        break;
                    default:
                        plane.category = PlaneGetEquipment.PlaneCategory.utils;
                        break;
                }

                plane.SetContent(partType);
                plane.BtnClick += buyAction;
                plane.SetFrontSide();
                // Built hidden; SortShopContentByType decides which cards are visible.
                plane.gameObject.SetActive(false);
                allPlane.Add(plane);

                totalContentLenght += plane.TotalWidth;
                idx++;
            }
            totalContentLenght -= scrollingContentOffset - (planeGetEquipmentPref.Width / 2f + 2 * planeGetEquipmentPref.Border);
            scrollableAreaController.VisibleAreaLength = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor);
            isInited = true;
        }

        public void SortShopContentByType(PlaneGetEquipment.PlaneCategory category)
        {
            // The cards are built lazily, on the first sort call.
            if (!isInited)
            {
                instantiateShopContent();
            }
  
            int idx = 0;
            float totalContentLenght = 0;
            scrollableAreaController.ContentLength = totalContentLenght;
            for (int i = 0; i < allPlane.Count; i++)
            {
                PlaneGetEquipment plane = allPlane[i];
                // Hides every card, then shows only the chosen category and repacks from index
                // zero so the row has no gaps.
                plane.gameObject.SetActive(false);
            }
            var sortedList = allPlane.Where(_pln => _pln.category == category);
            foreach (PlaneGetEquipment plane in sortedList)
            {
                plane.gameObject.SetActive(true);
                plane.transform.parent = trScrollingContent;
                plane.transform.localPosition = new Vector3(idx * plane.TotalWidth, 0, 0);
                totalContentLenght += plane.TotalWidth;
                idx++;
            }
            // Example with Width 4 and Border 0.5 (offset 2.5): subtracting 2.5 - (2 + 1) adds
            // 0.5, so three cards of TotalWidth 5 give a content length of 15.5.
            totalContentLenght -= scrollingContentOffset - (planeGetEquipmentPref.Width / 2f + 2 * planeGetEquipmentPref.Border);
            scrollableAreaController.VisibleAreaLength = CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor);
            scrollableAreaController.ContentLength = totalContentLenght;
        }

        //buy part on shop action
        private void buyAction(object sender, System.EventArgs e)
        {
            PlaneGetEquipment planeSelect = (PlaneGetEquipment)sender;
            // Once the owned count reaches the number of listed prices, the click is ignored and
            // the card is not refreshed.
            if (GamePartData.GetCountOfPart(planeSelect.partType) >= CoreDataShop.AllParts[planeSelect.partType].Prices.Count)
            {
                return;
            }
            PlaneGetEquipment.PlaneState planeState = planeSelect.planeState;
            switch (planeState)
            {
                // Only the state equal to the enum's default value triggers a purchase. Any other
                // state goes straight to the card refresh.
                case default(PlaneGetEquipment.PlaneState):
                    if (CurrencyManager.CanBuy(planeSelect.gameCoins, planeSelect.CurrencyType))
                    {
                        // The part is added before the charge, and the analytics call reads the
                        // part level after the add.
                        GamePartData.AddNewPart(planeSelect.partType);
                        CurrencyManager.Buy(planeSelect.gameCoins, planeSelect.CurrencyType, CurrencyManager.REASON_OF_CHANGE.buy_part);
                        SDK.Analytics.Instance.LogEventBuyUpgradeItem((int)planeSelect.partType, GamePartData.GetPartLevel((int)planeSelect.partType));

                        // The PlayerPrefs key marks the first purchase ever made. Only then is
                        // firstBuyActionIsValid set; later purchases leave it untouched.
                        if (!PlayerPrefs.HasKey("IsTutorialBuyNewDetail"))
                        {
                            PlayerPrefs.SetInt("IsTutorialBuyNewDetail", 1);
                            firstBuyActionIsValid = true;
                        }
                        SDK.KiipSDK.SaveMoment(SDK.KiipSDK.part_purchase, splashName.ToString());
                    }
                    else
                    {
                        // Needs MessageBox.instance, which exists only after some MessageBox has
                        // run Awake.
                        MessageBox.instance.showMessageBox(new CurrencyItem(planeSelect.gameCoins, planeSelect.CurrencyType));
                    }
                    break;
            }
            planeSelect.UpdateContent(planeSelect.partType);
        }

        private void returnBtnClick()
        {
            // The return button reuses the base menu click handling.
            menuUIItemClick();
        }
    }
}
