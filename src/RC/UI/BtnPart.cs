/*
 * Drives one part button in a parts menu: it shows the part's icon, locked overlay, owned count,
 * an upgrade hint and a level bar. Touch events from a tk2dUIItem set flags that Update turns into
 * the isDown callback, while clicks raise isClick at once. The upgrade hint and level bar are
 * recomputed on Start and whenever the coin balance changes, with the handlers attached in
 * OnEnable and removed in OnDisable. SetType chooses which part the button stands for.
 */
using UnityEngine;

using RC.RoverPart;
using RC.Currency;

namespace RC.UI
{
    public class BtnPart : MonoBehaviour
    {
        private const float mouseMoveOffset = 15.0f;

        private const int iconInfoID = 1;
        private const int iconUpgradeID = 2;

		private const int canUpgradetSpriteID = 66;
		private const int finishUpgradetSpriteID = 91;
        
        #region properties

        public CoreDataShop.PartType CurrentPartType
		{
			get{ return partType; }
		}

        public bool IsClicked
        {
            get { return isClicked; }
        }
		
		/// <summary>
		/// Starts as an empty delegate so it can be invoked without a null check; Update raises it
		/// only if the press is still held and at least one part is owned.
		/// </summary>
		public System.Action<BtnPart> isDown = delegate(BtnPart btnPart) { };
		
		public System.Action<BtnPart> isClick = delegate(BtnPart btnPart) { };

        /// <summary>
        /// Gets the transform of element.
        /// </summary>
        /// <value>
        /// The element transform.
        /// </value>
        public Transform elementTransform
        {
            // Caches the transform on first read; a value assigned through the setter replaces it.
            get
            {
                if (elementTransformCache == null)
                {
                    elementTransformCache = this.gameObject.transform;
                }
                return elementTransformCache;
            }
            set { elementTransformCache = value; }
        }

        public int countOfParts
        {
            set
            {
                // Zero or negative counts are stored as 0, hide the count label and dim the icon;
                // for example -2 becomes 0 with the icon at ColorPresets.TRANSPARENT_0_5.
                countOfPartsCache = value;
                if (countOfPartsCache <= 0)
                {
                    countMeth.gameObject.SetActive(false);
                    icon.color = ColorPresets.TRANSPARENT_0_5;
                    countOfPartsCache = 0;
                }
                else
                {
                    countMeth.gameObject.SetActive(true);
                    icon.color = ColorPresets.NORMAL;
                }
                countMeth.text = countOfPartsCache.ToString();
				countMeth.Commit();
            }
            get { return countOfPartsCache; }
        }
		
		/// <summary>
		/// Gets the width of billboard.
		/// </summary>
		public float Width
		{
			// Bounds extents are half sizes, so doubling gives the full background width.
			get { return 2.0f*background.GetBounds().extents.x; }
		}
		
		/// <summary>
		/// Gets the height of billboard.
		/// </summary>
		public float Height
		{
			get { return 2.0f*background.GetBounds().extents.y; }
		}
		
		/// <summary>
		/// Gets the border of billboard.
		/// </summary>
		/// <value>
		/// The border of billboard.
		/// </value>
		public float Border
		{
			get { return 0.15f; }
		}
        #endregion properties

        #region private members

        [SerializeField]
        private tk2dSprite icon;
        [SerializeField]
        private tk2dSprite background;
        [SerializeField]
        private tk2dSprite iconPartState;
        [SerializeField]
        private tk2dUIItem uiItemPart;
        [SerializeField]
        private tk2dTextMesh countMeth;
        [SerializeField]
        private tk2dClippedSprite lvlProgressBar;
        [SerializeField]
        private GameObject lockedView;

        private CoreDataShop.PartType partType;
        private Transform elementTransformCache;
        private int countOfPartsCache;

        private bool isPressed = false;
        private bool isClicked = false;

        #endregion private members

        public void SetType(CoreDataShop.PartType partType, bool isLocked)
        {
            // Types missing from CoreDataShop.AllParts are ignored and leave the previous type and
            // icon in place.
            if (CoreDataShop.AllParts.ContainsKey(partType))
            {
                this.partType = partType;

                icon.SetSprite(CoreDataShop.AllParts[partType].IconForMenuID);

                lockedView.SetActive(isLocked);
            }
        }

        void OnEnable()
        {
            uiItemPart.OnDown += onDownSlot;
            uiItemPart.OnUp += onUpSlot;
            uiItemPart.OnClick += onClick;

            // Refreshes the upgrade hint whenever the coin balance changes, since affordability
            // depends on it.
            CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange += updateStateIcon;
        }

        void Start()
        {
            updateStateIcon();
        }

        void Update()
        {
            // A press released before this Update runs is cleared by onUpSlot, so isDown fires at
            // most once per press and only while it is still held.
            if (isPressed)
            {
                isPressed = false;
                if (countOfParts > 0)
                {
                    isDown(this);
                }
            }
            // IsClicked stays true from the click until this component's next Update.
            if (isClicked)
            {
                isClicked = false;
            }
        }

        void OnDisable()
        {
            uiItemPart.OnDown -= onDownSlot;
            uiItemPart.OnUp -= onUpSlot;
            uiItemPart.OnClick -= onClick;

            CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange -= updateStateIcon;
        }

        private void onClick()
        {
            isClicked = true;
            isClick(this);
        }

        private void onDownSlot()
        {
            isPressed = true;
        }
        private void onUpSlot()
        {
            isPressed = false;
        }

        private void updateStateIcon()
        {

            // Parts the user has an entry for but zero of show neither hint nor bar.
            if (GamePartData.UserParts.ContainsKey(partType) && GamePartData.UserParts[partType] == 0)
            {
                iconPartState.gameObject.SetActive(false);
                lvlProgressBar.ClipRect = new Rect(lvlProgressBar.ClipRect.x, lvlProgressBar.ClipRect.y, lvlProgressBar.ClipRect.width, 0);
                return;
            }

            // The upgrade hint needs all three: level below the cap, enough coins for
            // CostOfUpgrade, and a non-zero UpgradePriceCoeff.
            if (GamePartData.GetPartLevel(partType) < GamePartData.MaxLvlUpdate && CurrencyManager.GetCurrency(CurrencyType.COINS).Balance >= GamePartData.CostOfUpgrade((int)partType) && CoreDataShop.AllParts[partType].UpgradePriceCoeff != 0)
            {
                iconPartState.gameObject.SetActive(true);
                iconPartState.SetSprite(iconUpgradeID);
            }
            else
            {
                iconPartState.gameObject.SetActive(false);
            }
            float progressWidth = 1.0f;

            // Maxed or non-upgradable parts show a full bar in the finish sprite; otherwise the
            // bar fills by level, e.g. level 3 of a cap of 10 gives 0.3.
            if(GamePartData.GetPartLevel(partType) == GamePartData.MaxLvlUpdate || CoreDataShop.AllParts[partType].UpgradePriceCoeff==0)
            {
                lvlProgressBar.SetSprite(finishUpgradetSpriteID);
            }
            else
            {
                lvlProgressBar.SetSprite(canUpgradetSpriteID);
                progressWidth = (1.0f/GamePartData.MaxLvlUpdate) * GamePartData.GetPartLevel(partType);
            }

            // The fraction is written into the clip rect's height, keeping its x, y and width.
            lvlProgressBar.ClipRect = new Rect(lvlProgressBar.ClipRect.x, lvlProgressBar.ClipRect.y, lvlProgressBar.ClipRect.width, progressWidth);

        }

    }
}
