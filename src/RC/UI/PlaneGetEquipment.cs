/*
 * Drives one shop card that offers either a rover part or an equipment item. The card has a front
 * face with icon, price, buy button and new badge, and a back face with details and property rows.
 * A DOTween scale animation flips between the two faces. A caller sets category and then calls one
 * of the SetContent overloads; these fill the caches, may route the buy button to a splash through
 * setSubWin, and set the Def state. Static CoreDataShop events and visibility callbacks later move
 * the card to Purchased or Use and clear the new flags. Clicks either raise BtnClick or open the
 * stored splash.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.UI;
using DG.Tweening;
using System;

namespace RC.UI
{
    public class PlaneGetEquipment : BasePlane
    {
        /// <summary>
        /// Read-only. It changes only through SetFrontSide and SetBackSide, and it starts as Front,
        /// the zero value of the enum.
        /// </summary>
        public PlaneSide planeSide
        {
            get
            {
                return planeSideCache;
            }
        }

        /// <summary>
        /// Storing a state also picks the click sound for the main button. Def and any unlisted
        /// value use the base click. Purchased and Use use the put-part sound for cockpits and the
        /// clothes sound for every other category. Because the setter reads category, category must
        /// be set before the state.
        /// </summary>
        public PlaneState planeState
        {
            get
            {
                return planeStateCache;
            }
            set
            {
                planeStateCache = value;

                switch (planeStateCache)
                {
                    case PlaneState.Def:

                        frontSide.button.clickType = AudioManager.ClipNameID.Click_base;

                        break;
                    case PlaneState.Purchased:

                        if (category == PlaneCategory.cockpits)
                        {
                            frontSide.button.clickType = AudioManager.ClipNameID.Click_putpart;
                        }
                        else
                        {
                            frontSide.button.clickType = AudioManager.ClipNameID.Click_clothes;
                        }

                        break;
                    case PlaneState.Use:

                        if (category == PlaneCategory.cockpits)
                        {
                            frontSide.button.clickType = AudioManager.ClipNameID.Click_putpart;
                        }
                        else
                        {
                            frontSide.button.clickType = AudioManager.ClipNameID.Click_clothes;
                        }

                        break;

                    default:
                        frontSide.button.clickType = AudioManager.ClipNameID.Click_base;
                        break;
                }

            }
        }
        /// <summary>
        /// This is plain storage, but category is read whenever gameCoins or planeState is
        /// assigned. Set it before calling SetContent so the discount and click sounds match the
        /// card.
        /// </summary>
        public PlaneCategory category
        {
            get
            {
                return categoryCache;
            }
            set
            {
                categoryCache = value;
            }
        }
        public int gameCoins
        {
            get
            {
                return gameCoinsCache;
            }
            // Stores the price after any active 25% discount. The discount applies only when all
            // of these hold: the value is positive, the category is not None, the active event
            // targets plane categories with type Discount25, and the event lists this card's
            // category. The checked categories are wheels, clothes, frames, utils and cockpits, so
            // decors never get the discount.
            set
            {
                int coins = value;

                if (value > 0 && category != PlaneCategory.None && GameEventsData.SomeGameEventIsActive)
                {
                    DataItem.GameEvent currentEvent = GameEventsData.ActiveGameEvent;
                    if (currentEvent.CurrentEventTarget == DataItem.GameEvent.EventTarget.PlaneCategory
                        && currentEvent.CurrentEventType == DataItem.GameEvent.EventType.Discount25)
                    {
                        if ((currentEvent.HasCategory(PlaneCategory.wheels) && category == PlaneCategory.wheels)
                            || (currentEvent.HasCategory(PlaneCategory.clothes) && category == PlaneCategory.clothes)
                            || (currentEvent.HasCategory(PlaneCategory.frames) && category == PlaneCategory.frames)
                            || (currentEvent.HasCategory(PlaneCategory.utils) && category == PlaneCategory.utils)
                            || (currentEvent.HasCategory(PlaneCategory.cockpits) && category == PlaneCategory.cockpits))
                        {
                            // The discount is truncated to an int before it is subtracted, so the
                            // price rounds up. For example, 100 becomes 75, 10 becomes 10 - 2 = 8,
                            // and 3 becomes 3 - 0 = 3.
                            coins = coins - ((int)(coins * 0.25));
                        }
                    }
                }

                // The getter returns this already discounted value, so redisplaying gameCoins
                // never discounts it twice.
                gameCoinsCache = coins;
            }
        }
        public Currency.CurrencyType CurrencyType
        {
            get
            {
                return currencyTypeCache;
            }
        }

        public CoreDataShop.EquipmentPackType equipmentType
        {
            get
            {
                return equipmentTypeCache;
            }
        }
        public CoreDataShop.PartType partType
        {
            get
            {
                return partTypeCache;
            }
        }
        /// <summary>
        /// For parts this holds (int)partType, set in the part SetContent. The purchase and lock
        /// checks in setSubWin and the id match in both event handlers therefore compare that
        /// value.
        /// </summary>
        public int equipmentID
        {
            get
            {
                return equipmentIDCache;
            }
        }

        /// <summary>
        /// Widens the base border by 0.15 units for this card.
        /// </summary>
        public override float Border
        {
            get { return base.Border + 0.15f; }
        }

        private PlaneCategory categoryCache = PlaneCategory.None;
        /// <summary>
        /// Null means the buy button raises BtnClick. Any other name means the button opens that
        /// splash instead, and the price text reads GET.
        /// </summary>
        private SplashController.SplashNames subWin = SplashController.SplashNames.Null;

        private PlaneSide planeSideCache;
        private PlaneState planeStateCache;
        private int gameCoinsCache;
        private Currency.CurrencyType currencyTypeCache;

        private CoreDataShop.EquipmentPackType equipmentTypeCache;
        private CoreDataShop.PartType partTypeCache;
        private int equipmentIDCache;

        [SerializeField]
        private FrontSide frontSide;

        [SerializeField]
        private BackSide backSide;

        [SerializeField]
        private AnimationCurve coupCurve;

        private string gameVersion;
        /// <summary>
        /// Margin kept on each side of a label when the label is scaled to fit Width.
        /// </summary>
        private readonly float padding = 0.5f;
        /// <summary>
        /// Local icon offsets: equipment icons sit 0.3 down, cockpit icons 0.6 up, and part icons
        /// at the origin.
        /// </summary>
        private readonly Vector3 positionIconForEquip = new Vector3(0f, -0.3f, 0f);
        private readonly Vector3 positionIconForCockpitEquip = new Vector3(0f, 0.6f, 0f);
        private readonly Vector3 positionIconForPart = new Vector3(0f, 0f, 0f);

        private static EventHandler aer;
        /// <summary>
        /// Starts with an empty delegate, so buttonClick can invoke it without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public EventHandler BtnClick = delegate { };

        /// <summary>
        /// These subscriptions exist only while the card is enabled and are removed in OnDisable.
        /// The shop events are static, so a handler left attached would keep calling this card
        /// after it is disabled or destroyed.
        /// </summary>
        private void OnEnable()
        {
            frontSide.visibleAlerter.OnObjectVisible += OnVisibleAction;
            frontSide.visibleAlerter.OnObjectInvisible += OnInvisibleAction;

            CoreDataShop.NewEquipmentIsActive += equipmentIsActive;
            CoreDataShop.NewEquipmentWasPurchased += equipmentWasPurchased;
        }

        protected override void Start()
        {
            base.Start();

            // Button handlers are attached once here and removed only in OnDestroy. They therefore
            // survive disable and re-enable without being subscribed twice.
            frontSide.button.OnButtonClick += buttonClick;
            frontSide.btnViewInfo.OnButtonClick += onBtnViewInfoClick;
            backSide.btnCloseInfo.OnButtonClick += onBtnCloseInfoClick;
        }

        protected override void Update()
        {
            base.Update();
        }

        private void OnDisable()
        {
            frontSide.visibleAlerter.OnObjectVisible -= OnVisibleAction;
            frontSide.visibleAlerter.OnObjectInvisible -= OnInvisibleAction;

            CoreDataShop.NewEquipmentIsActive -= equipmentIsActive;
            CoreDataShop.NewEquipmentWasPurchased -= equipmentWasPurchased;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            frontSide.button.OnButtonClick -= buttonClick;
            frontSide.btnViewInfo.OnButtonClick -= onBtnViewInfoClick;
            backSide.btnCloseInfo.OnButtonClick -= onBtnCloseInfoClick;
        }

        #region Visible events action

        /// <summary>
        /// Marks the item as seen once its front face becomes visible. Equipment categories save
        /// the not-new flag for equipmentIDCache and set IsViewed. Part categories save it for
        /// partType, set IsViewed and clear the NewParts flag. coins and None have no effect. The
        /// badge sprite is not changed here; UpdateNewLabel refreshes it.
        /// </summary>
        private void OnVisibleAction()
        {
            switch (category)
            {
                case PlaneCategory.cockpits:
                case PlaneCategory.clothes:
                case PlaneCategory.decors:

                    CoreDataSaver.SaveIsEquipmentNew(equipmentIDCache, false);

                    if (CoreDataShop.AllEquipComplect.ContainsKey(equipmentID))
                    {
                        CoreDataShop.AllEquipComplect[equipmentID].IsViewed = true;
                    }

                    break;

                case PlaneCategory.wheels:
                case PlaneCategory.frames:
                case PlaneCategory.utils:

                    CoreDataSaver.SaveIsPartNew(partType, false);

                    if (CoreDataShop.AllParts.ContainsKey(partType))
                    {
                        CoreDataShop.AllParts[partType].IsViewed = true;
                    }

                    if (RoverPart.GamePartData.NewParts.ContainsKey(partType))
                    {
                        RoverPart.GamePartData.NewParts[partType] = false;
                    }

                    break;
            }
        }

        private void OnInvisibleAction()
        { }

        #endregion

        #region Sub window

        /// <summary>
        /// Attaches this card to a pack splash only when the item can still be bought. It returns
        /// early, leaving subWin as it was, when the id is in the purchased list or the matching
        /// lock check holds. The splash is cast with as, so a missing splash, or one that is not a
        /// SplashForPack, also leaves subWin unchanged.
        /// </summary>
        public void setSubWin(SplashController.SplashNames name)
        {
            if (CoreDataShop.ListPurchasedEquipmentId.Contains(equipmentID))
            {
                return;
            }
            if (equipmentID == 0 && CoreDataShop.IsLockedBuyPart(partType))
            {
                return;
            }
            if (partType == CoreDataShop.PartType.None && CoreDataShop.IsLockedBuyEquip(equipmentID))
            {
                return;
            }
            SplashForPack sfp = SplashController.Instance.GetSplash(name) as SplashForPack;

            if (sfp != null)
            {
                sfp.AddPlane(this);

                subWin = name;
            }
        }

        /// <summary>
        /// Detaches the splash and redraws the price area. Equipment cards follow the given state:
        /// Def shows the stored, already discounted price, while Purchased and Use call their state
        /// setters. Part cards ignore state and call UpdateContent, which now shows the price
        /// because subWin is Null.
        /// </summary>
        public void ResetSubWin(PlaneState state = PlaneState.Def)
        {
            subWin = SplashController.SplashNames.Null;

            switch (category)
            {
                case PlaneCategory.cockpits:
                case PlaneCategory.clothes:
                case PlaneCategory.decors:

                    switch (state)
                    {
                        case PlaneState.Def:

                            frontSide.gameCoinsMesh.setText(new Currency.CurrencyItem(gameCoins, CurrencyType).FormattedValue);

                            break;
                        case PlaneState.Purchased:

                            SetPurchasedState();

                            break;
                        case PlaneState.Use:

                            SetUseState();

                            break;
                    }

                    break;

                case PlaneCategory.wheels:
                case PlaneCategory.frames:
                case PlaneCategory.utils:

                    UpdateContent(partType);

                    break;
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the price, buy button, owned count and property values of a part card. It can
        /// run again without rebuilding the labels and rows that SetContent creates. partType must
        /// be a key of AllParts, because AllParts is indexed directly.
        /// </summary>
        public void UpdateContent(CoreDataShop.PartType partType)
        {
            // Assigning through the gameCoins setter applies any discount to the base price again
            // on every refresh.
            gameCoins = CoreDataShop.GetPriceOfPart(partType, false);
            currencyTypeCache = CoreDataShop.GetCurrencyTypeOfPart(partType);

            // A locked part hides the buy button and shows underbuttonText, which the part
            // SetContent fills with SOLD_OUT.
            if (CoreDataShop.IsLockedBuyPart(partType))
            {
                frontSide.underbuttonText.gameObject.SetActive(true);
                frontSide.button.gameObject.SetActive(false);
            }
            else
            {
                if (subWin == SplashController.SplashNames.Null)
                {
                    frontSide.gameCoinsMesh.setText(new Currency.CurrencyItem(gameCoins, CurrencyType).FormattedValue);
                }
                else
                {
                    frontSide.gameCoinsMesh.setText(TextPresets.Get(TextPresets.GET));
                }

                frontSide.button.gameObject.SetActive(true);
                frontSide.underbuttonText.gameObject.SetActive(false);
            }

            frontSide.countPartMesh.gameObject.SetActive(true);
            // Shows the owned count over the number of prices; owning 2 of a part with 5 prices
            // gives 2/5.
            frontSide.countPartMesh.setText(RoverPart.GamePartData.GetCountOfPart(partType) + "/" + CoreDataShop.AllParts[partType].Prices.Count);

            List<DataItem.PartPropertyInfo> allPartProperty = CoreDataShop.AllParts[partType].AllPartsPropertiesInfo;
            // Only the first min(rows, properties) rows are updated; SetContent has already hidden
            // any extra rows. Each value is the property at the current part level, rounded up, so
            // 12.1 displays as 13.
            for (int i = 0; i < backSide.propertyRows.Length; i++)
            {
                if (i >= allPartProperty.Count)
                {
                    break;
                }

                PropertyRow pr = backSide.propertyRows[i];

                int currentPartLevel = RoverPart.GamePartData.GetPartLevel(partType);
                pr.valueMesh.text = Mathf.CeilToInt(allPartProperty[i].GetValueWithLevel(currentPartLevel)).ToString();
            }
        }

        /// <summary>
        /// Fills a card for a rover part. setSubWin runs before UpdateContent, so the first price
        /// text already reads GET when a splash is attached. AllParts[partType] is indexed directly
        /// both before and after the ContainsKey check, so partType must be a key of AllParts.
        /// </summary>
        public void SetContent(CoreDataShop.PartType partType)
        {
            frontSide.useLabelSprite.gameObject.SetActive(false);

            partTypeCache = partType;
            equipmentIDCache = (int)partType;

            setSubWin(CoreDataShop.AllParts[partType].SubWin);

            UpdateContent(partType);

            if (CoreDataShop.AllParts.ContainsKey(partType))
            {
                frontSide.labelMesh.setText(TextPresets.Get(CoreDataShop.AllParts[partType].LocalizationCodeName));
                backSide.labelMesh.setText(TextPresets.Get(CoreDataShop.AllParts[partType].LocalizationCodeName));

                // Scales the label down to fit Width minus 0.5 on each side, but never up. With
                // Width 3 the room is 2, so a 4-unit label is scaled to 0.5, and a 1.5-unit label
                // gives 1.33, clamped to 1.
                frontSide.labelTransform.localScale = Vector3.one * Mathf.Clamp01((Width - padding * 2) / frontSide.labelMesh.getTextLenght());
                backSide.labelTransform.transform.localScale = Vector3.one * Mathf.Clamp01((Width - padding * 2) / backSide.labelMesh.getTextLenght());

                frontSide.annotationMesh.text = TextPresets.Get(CoreDataShop.AllParts[partType].LocalizationCodeAnnotation);
                backSide.annotationMesh.text = TextPresets.Get(CoreDataShop.AllParts[partType].LocalizationCodeFullAnnotation);
            }
            else
            {
                frontSide.labelMesh.setText(TextPresets.Get(TextPresets.EMPTY_PLANE_LABEL));
                backSide.labelMesh.setText(TextPresets.Get(TextPresets.EMPTY_PLANE_LABEL));

                frontSide.annotationMesh.text = TextPresets.Get(TextPresets.EMPTY_ANNOTATION);
                backSide.annotationMesh.text = TextPresets.Get(TextPresets.EMPTY_ANNOTATION);
            }

            if (CoreDataShop.AllParts.ContainsKey(partType))
            {
                // Items with InVersion below 122 never show the new badge. Newer parts show it
                // according to their NewParts flag, and a part missing from NewParts keeps
                // whatever badge state the sprite already has.
                if (CoreDataShop.AllParts[partType].InVersion < 122)
                {
                    frontSide.newItemSprite.gameObject.SetActive(false);
                }
                else
                {
                    if (RoverPart.GamePartData.NewParts.ContainsKey(partType))
                    {
                        if (RoverPart.GamePartData.NewParts[partType])
                        {
                            frontSide.newItemSprite.gameObject.SetActive(true);
                        }
                        else
                        {
                            frontSide.newItemSprite.gameObject.SetActive(false);
                        }
                    }
                }               
            }

            frontSide.iconSprite.SetSprite(CoreDataShop.AllParts[partType].IconForMenuID);
            frontSide.iconSprite.transform.localPosition = positionIconForPart;

            // Resetting to Def also sets the click sound. SOLD_OUT is prepared for the locked case
            // handled in UpdateContent, and Commit pushes the text to the mesh.
            planeState = PlaneState.Def;
            frontSide.underbuttonText.text = TextPresets.Get(TextPresets.SOLD_OUT);
            frontSide.underbuttonText.Commit();

            frontSide.btnViewInfo.gameObject.SetActive(true);
            List<DataItem.PartPropertyInfo> allPartProperty = CoreDataShop.AllParts[partType].AllPartsPropertiesInfo;
            // Unlike the loop in UpdateContent, this one visits every row. It shows and names one
            // row per property, uses the property enum value as the icon sprite id, and hides the
            // remaining rows.
            for (int i = 0; i < backSide.propertyRows.Length; i++)
            { 
                PropertyRow pr = backSide.propertyRows[i];
                if (i < allPartProperty.Count)
                {
                    DataItem.PartPropertyInfo.PartPropertyInfoType partProperty = allPartProperty[i].PartType;

                    pr.propertyRowRoot.gameObject.SetActive(true);
                    pr.nameMesh.text = TextPresets.Get(TextPresets.PartPropertiesName[partProperty]);
                    pr.iconSprite.SetSprite((int)partProperty);
                }
                else
                {
                    pr.propertyRowRoot.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills a card for an equipment item. equipmentID must be a key of AllEquipComplect,
        /// because it is indexed directly before the ContainsKey check. The price goes through the
        /// gameCoins setter, so it is discounted only if category was already set.
        /// </summary>
        public void SetContent(int gameCoins, CoreDataShop.EquipmentPackType equipmentType, int equipmentID, string labelText, Currency.CurrencyType currencyType = Currency.CurrencyType.COINS)
        {
            frontSide.useLabelSprite.gameObject.SetActive(false);
            frontSide.countPartMesh.gameObject.SetActive(false);
            frontSide.avalibleText.gameObject.SetActive(false);

            this.gameCoins = gameCoins;
            currencyTypeCache = currencyType;

            equipmentTypeCache = equipmentType;
            equipmentIDCache = equipmentID;

            setSubWin(CoreDataShop.AllEquipComplect[equipmentID].SubWin);

            // The equipment id is also used as the icon sprite id.
            frontSide.iconSprite.SetSprite(equipmentID);
            frontSide.iconSprite.transform.localPosition = equipmentTypeCache == CoreDataShop.EquipmentPackType.cockpit ? positionIconForCockpitEquip : positionIconForEquip;

            if (subWin == SplashController.SplashNames.Null)
            {
                frontSide.gameCoinsMesh.setText(new Currency.CurrencyItem(this.gameCoins, CurrencyType).FormattedValue);
            }
            else
            {
                frontSide.gameCoinsMesh.setText(TextPresets.Get(TextPresets.GET));
            }

            planeState = PlaneState.Def;

            if (CoreDataShop.AllEquipComplect.ContainsKey(equipmentID))
            {
                if (CoreDataShop.AllEquipComplect[equipmentID].InVersion < 122)
                {
                    frontSide.newItemSprite.gameObject.SetActive(false);
                }
                else
                {
                    // The badge stays on until OnVisibleAction marks the item as viewed.
                    frontSide.newItemSprite.gameObject.SetActive(!CoreDataShop.AllEquipComplect[equipmentIDCache].IsViewed);
                }

                string labelTextInViev = TextPresets.Get(CoreDataShop.AllEquipComplect[equipmentID].LocalizationCodeName);
                // An empty annotation code gives an empty string without a lookup. The info button
                // is then hidden, so the back face cannot be opened for this item.
                string perkTextInView = CoreDataShop.AllEquipComplect[equipmentID].LocalizationCodeAnnotation == string.Empty ? string.Empty : TextPresets.Get(CoreDataShop.AllEquipComplect[equipmentID].LocalizationCodeAnnotation);

                frontSide.labelMesh.setText(labelTextInViev);
                frontSide.labelMesh.transform.localScale = Vector3.one * Mathf.Clamp01((Width - padding * 2) / frontSide.labelMesh.getTextLenght());
                frontSide.annotationMesh.gameObject.SetActive(false);

                if (perkTextInView != null && !perkTextInView.Equals(string.Empty))
                {
                    backSide.labelMesh.setText(labelTextInViev);
                    backSide.labelTransform.transform.localScale = Vector3.one * Mathf.Clamp01((Width - padding * 2) / backSide.labelMesh.getTextLenght());

                    backSide.perkAnnotationMesh.setText(perkTextInView);
                    backSide.perkTransform.gameObject.SetActive(true);

                    frontSide.btnViewInfo.gameObject.SetActive(true);
                }
                else
                {
                    frontSide.btnViewInfo.gameObject.SetActive(false);
                }
            }
            // Equipment cards never show the part annotation or property rows on the back face.
            // underbuttonText reads EQUIPPED, which SetUseState makes visible.
            backSide.annotationMesh.gameObject.SetActive(false);
            backSide.propertiesRoot.gameObject.SetActive(false);
            frontSide.underbuttonText.text = TextPresets.Get(TextPresets.EQUIPPED);
        }

        /// <summary>
        /// Flips the card: X scale shrinks to 0 over 0.125 s, the faces swap in a callback while
        /// the card is edge-on, then the scale returns to 1 over 0.125 s using coupCurve.
        /// planeSideCache changes only when the callback runs. A repeat call during the first half
        /// therefore still sees the old side and starts a second sequence.
        /// </summary>
        public void ShowSide(PlaneSide side)
        {
            if (planeSideCache != side)
            {
                Sequence showSide = DOTween.Sequence();
                showSide.Append(transform.DOScale(new Vector3(0, 1, 1), 0.125f));

                switch (side)
                {
                    case PlaneSide.Front:

                        showSide.AppendCallback(SetFrontSide);

                        break;
                    case PlaneSide.Back:

                        showSide.AppendCallback(SetBackSide);

                        break;
                }
                showSide.Append(transform.DOScale(1, 0.125f).SetEase(coupCurve));
                showSide.Play();
            }
        }

        /// <summary>
        /// Swaps faces immediately with no animation; ShowSide calls it midway through the flip.
        /// </summary>
        public void SetFrontSide()
        {
            backSide.backSideRoot.gameObject.SetActive(false);
            frontSide.frontSideRoot.gameObject.SetActive(true);

            planeSideCache = PlaneSide.Front;
        }

        public void SetBackSide()
        {
            frontSide.frontSideRoot.gameObject.SetActive(false);
            backSide.backSideRoot.gameObject.SetActive(true);

            planeSideCache = PlaneSide.Back;
        }

        /// <summary>
        /// Shows the item as equipped: the use label and underbuttonText appear, the button hides,
        /// and planeState updates the click sound.
        /// </summary>
        public void SetUseState()
        {
            frontSide.underbuttonText.gameObject.SetActive(true);
            frontSide.useLabelSprite.gameObject.SetActive(true);
            frontSide.button.gameObject.SetActive(false);

            planeState = PlaneState.Use;
        }

        /// <summary>
        /// Shows the item as owned but not equipped: the button returns with EQUIP in place of the
        /// price.
        /// </summary>
        public void SetPurchasedState()
        {
            frontSide.useLabelSprite.gameObject.SetActive(false);
            frontSide.button.gameObject.SetActive(true);
            frontSide.underbuttonText.gameObject.SetActive(false);
            frontSide.gameCoinsMesh.setText(TextPresets.Get(TextPresets.EQUIP));

            planeState = PlaneState.Purchased;
        }

        /// <summary>
        /// Recomputes the new badge with the same rules the SetContent overloads use, for a card
        /// that is already filled, for example after OnVisibleAction has cleared the flags.
        /// </summary>
        public void UpdateNewLabel()
        {
            switch (category)
            {
                case PlaneCategory.cockpits:
                case PlaneCategory.clothes:
                case PlaneCategory.decors:
                    
                    if (CoreDataShop.AllEquipComplect.ContainsKey(equipmentID))
                    {
                        if (CoreDataShop.AllEquipComplect[equipmentID].InVersion < 122)
                        {
                            frontSide.newItemSprite.gameObject.SetActive(false);
                        }
                        else
                        {
                            frontSide.newItemSprite.gameObject.SetActive(!CoreDataShop.AllEquipComplect[equipmentIDCache].IsViewed);
                        }
                    }

                    break;

                case PlaneCategory.wheels:
                case PlaneCategory.frames:
                case PlaneCategory.utils:

                    if (CoreDataShop.AllParts.ContainsKey(partType))
                    {
                        if (CoreDataShop.AllParts[partType].InVersion < 122)
                        {
                            frontSide.newItemSprite.gameObject.SetActive(false);
                        }
                        else
                        {
                            if (RoverPart.GamePartData.NewParts.ContainsKey(partType))
                            {
                                frontSide.newItemSprite.gameObject.SetActive(RoverPart.GamePartData.NewParts[partType]);
                            }
                        }
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Reacts to the static activation event: only equipment cards with a matching id switch to
        /// Use, and part cards ignore it. Nothing here moves a card out of Use, so another card
        /// already showing Use keeps that state.
        /// </summary>
        private void equipmentIsActive(CoreDataShop.EquipmentPackType type, int equipmentID)
        {
            if (this.equipmentID == equipmentID)
            {
                switch (category)
                {
                    case PlaneCategory.cockpits:
                    case PlaneCategory.clothes:
                    case PlaneCategory.decors:

                        SetUseState();

                        break;
                }
            }
        }

        /// <summary>
        /// Reacts to the static purchase event: equipment cards with a matching id switch to
        /// Purchased, and part cards ignore it.
        /// </summary>
        private void equipmentWasPurchased(int equipmentID)
        {
            if (this.equipmentID == equipmentID)
            {
                switch (category)
                {
                    case PlaneCategory.cockpits:
                    case PlaneCategory.clothes:
                    case PlaneCategory.decors:

                        SetPurchasedState();

                        break;
                }
            }
        }

        /// <summary>
        /// With no splash, the owner handles the click through BtnClick. With a splash, the click
        /// only opens that splash.
        /// </summary>
        private void buttonClick(object sender)
        {
            if (subWin == SplashController.SplashNames.Null)
            {
                BtnClick(this, EventArgs.Empty);
            }
            else
            {
                SplashController.Instance.RegisterOpenedSplash(subWin);
            }
        }

        private void onBtnViewInfoClick(object sender)
        {
            ShowSide(PlaneSide.Back);
        }

        private void onBtnCloseInfoClick(object sender)
        {
            ShowSide(PlaneSide.Front);
        }

        /// <summary>
        /// Inspector references for the front face, grouped in a serializable struct so Unity shows
        /// and saves them as one field.
        /// </summary>
        [Serializable]
        public struct FrontSide
        {
            public Transform frontSideRoot;
            public ShadowTextMesh gameCoinsMesh;
            public tk2dSprite iconSprite;
            public tk2dSprite useLabelSprite;
            public tk2dSprite newItemSprite;
            public Transform labelTransform;
            public ShadowTextMesh labelMesh;
            public tk2dTextMesh annotationMesh;
            public tk2dTextMesh underbuttonText;
            public ShadowTextMesh countPartMesh;
            public BaseButton button;
            public tk2dTextMesh avalibleText;
            public VisibleAlerter visibleAlerter;
            public BaseButton btnViewInfo;
        }

        [Serializable]
        public struct PropertyRow
        {
            public Transform propertyRowRoot;
            public tk2dTextMesh nameMesh;
            public tk2dSprite iconSprite;
            public tk2dTextMesh valueMesh;
        }

        [Serializable]
        public struct BackSide
        {
            public Transform backSideRoot;
            public Transform labelTransform;
            public ShadowTextMesh labelMesh;
            public tk2dTextMesh annotationMesh;
            public float distanceBeetwenProperties;
            public Transform propertiesRoot;
            public Transform propertyPrefab;
            public BaseButton btnCloseInfo;
            /// <summary>
            /// A fixed set of property rows; rows beyond a part's property count are hidden, not
            /// created or destroyed.
            /// </summary>
            public PropertyRow[] propertyRows;
            public Transform perkTransform;
            public ShadowTextMesh perkAnnotationMesh;
        }

        public enum PlaneSide
        {
            Front,
            Back
        }

        /// <summary>
        /// Def shows the price or GET. Purchased shows the EQUIP button. Use hides the button and
        /// shows the use label.
        /// </summary>
        public enum PlaneState
        {
            Def,
            Use,
            Purchased
        }

        /// <summary>
        /// The first three values are handled as parts through PartType, and the next three as
        /// equipment through equipmentID. coins and None get no category-specific handling in this
        /// class.
        /// </summary>
        public enum PlaneCategory
        {
            wheels,
            frames,
            utils,

            cockpits,
            clothes,
            decors,

            coins,
            None
        }
    }
}
