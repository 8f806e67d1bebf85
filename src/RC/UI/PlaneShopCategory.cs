/*
 * A tappable shop category tile showing an icon, an available-count badge, a sale marker and a
 * new-item marker. SetContent stores the category, icon and click callback. CheckIsNew scans
 * equipment sets and parts for unseen items of that category, and checkSale reads the active game
 * event. OnEnable reruns the new-item check only once CheckIsNew has run before, attaches the
 * click handler and refreshes the sale marker. OnDisable detaches the handler and hides the new
 * marker.
 */
using UnityEngine;
using System;
using RC.DataItem;
using RC.RoverPart;

namespace RC.UI
{
    public class PlaneShopCategory : BasePlane
    {
        [SerializeField]
        private tk2dSprite icon;

        [SerializeField]
        private tk2dSprite newItemSprite;

        [SerializeField]
        private tk2dSprite saleSprite;

        [SerializeField]
        private PartManager partManager;

        /// <summary>
        /// Set through SetContent and read by CheckIsNew and checkSale to decide which items and
        /// events apply.
        /// </summary>
        [HideInInspector]
        public PlaneGetEquipment.PlaneCategory category;

        [SerializeField]
        private ShadowTextMesh availableCountTextMesh;

        private AudioManager.ClipNameID clickTypeCache = AudioManager.ClipNameID.Click_base;

        public AudioManager.ClipNameID clickType
        {
            get { return clickTypeCache; }
            set
            {
                clickTypeCache = value;
            }
        }

        /// <summary>
        /// Becomes true on the first CheckIsNew call, so OnEnable rescans only tiles that were
        /// checked before.
        /// </summary>
        private bool isDataFilled = false;

        private Action<PlaneShopCategory> onClick;

        private tk2dUIItem uiItemCache;

        /// <summary>
        /// Looks the component up again whenever the cache is null.
        /// </summary>
        private tk2dUIItem uiItem
        {
            get
            {
                if (uiItemCache == null) uiItemCache = GetComponent<tk2dUIItem>();
                return uiItemCache;
            }
        }

        private int _availableCount = 0;

        public int AvailableCount
        {
            get { return _availableCount; }
            // Setting the count refreshes the badge immediately.
            set { _availableCount = value; updateTextMeshCount(); }
        }

#region init

        void Awake()
        {
            uiItemCache = GetComponent<tk2dUIItem>();
            updateTextMeshCount();
        }

        void OnEnable()
        {
            if (isDataFilled) CheckIsNew();
            uiItem.OnClick += OnCategoryClicked;
            checkSale();
        }

        void OnDisable()
        {
            uiItem.OnClick -= OnCategoryClicked;
            newItemSprite.gameObject.SetActive(false);
        }

        public void SetContent(PlaneGetEquipment.PlaneCategory category, string spriteName, Action<PlaneShopCategory> onClickAction)
        {
            onClick = onClickAction;
            this.category = category;
            icon.SetSprite(spriteName);

            checkSale();
        }

        /// <summary>
        /// Equipment is scanned first, then parts. The first matching item shows the new marker and
        /// returns.
        /// </summary>
        public void CheckIsNew()
        {
            isDataFilled = true;

            foreach (var pair in CoreDataShop.AllEquipComplect)
            {
                // Sets locked for purchase are skipped, and so are token-priced items unless the
                // named special event is active.
                if (CoreDataShop.IsLockedBuyEquip(pair.Key)) continue;

                if ((!CoreData.ActiveSpecialEvents.Contains("Xmas2015")) && (pair.Value.CurType == Currency.CurrencyType.TOKENS)) continue;

                if (category == PlaneGetEquipment.PlaneCategory.cockpits)
                {
                    // Cockpit tiles flag unviewed cockpit sets whose InVersion is at least 122.
                    if ((pair.Value.PackType == CoreDataShop.EquipmentPackType.cockpit) && (!pair.Value.IsViewed) && (pair.Value.InVersion >= 122))
                    {
                        newItemSprite.gameObject.SetActive(true);
                        return;
                    }
                }
                else if (category == PlaneGetEquipment.PlaneCategory.clothes)
                {
                    // Clothes tiles accept pack type value 0, bottom parts and top parts. They
                    // also require an unviewed item with a price other than -1 and InVersion of at
                    // least 122.
                    if ((int)pair.Value.PackType == 0 || pair.Value.PackType == CoreDataShop.EquipmentPackType.bottom_part || pair.Value.PackType == CoreDataShop.EquipmentPackType.top_part )
                    {
                        if ((!pair.Value.IsViewed) && (pair.Value.Price != -1) && (pair.Value.InVersion >= 122))
                        {
                            newItemSprite.gameObject.SetActive(true);
                            return;
                        }
                    }
                }
            }

            // Parts count as new through GamePartData.NewParts and need InVersion of at least 122.
            // The category with value 0 checks wheels, frames checks boxes, and utils checks every
            // other part category.
            foreach (var part in CoreDataShop.AllParts)
            {
                if (CoreDataShop.IsLockedShowPart(part.Key)) continue;

                if ((!CoreData.ActiveSpecialEvents.Contains("Xmas2015")) && (partManager.GetPartPref(part.Value.PartType).Info.Currency == Currency.CurrencyType.TOKENS)) continue;

                if ((int)category == 0)
                {
                    if (partManager.GetPartPref(part.Value.PartType).Info.Category == CoreDataShop.PartCategory.Wheel &&
                        GamePartData.NewParts.ContainsKey(part.Key) &&
                        GamePartData.NewParts[part.Key] &&
                        CoreDataShop.AllParts[part.Value.PartType].InVersion >= 122)
                    {
                        newItemSprite.gameObject.SetActive(true);
                        return;
                    }
                }
                else if (category == PlaneGetEquipment.PlaneCategory.frames)
                {
                    if (partManager.GetPartPref(part.Value.PartType).Info.Category == CoreDataShop.PartCategory.Box &&
                        GamePartData.NewParts.ContainsKey(part.Key) &&
                        GamePartData.NewParts[part.Key] &&
                        CoreDataShop.AllParts[part.Value.PartType].InVersion >= 122)
                    {
                        newItemSprite.gameObject.SetActive(true);
                        return;
                    }
                }
                else if (category == PlaneGetEquipment.PlaneCategory.utils)
                {
                    if (partManager.GetPartPref(part.Value.PartType).Info.Category != CoreDataShop.PartCategory.Wheel &&
                        partManager.GetPartPref(part.Value.PartType).Info.Category != CoreDataShop.PartCategory.Box &&
                        GamePartData.NewParts.ContainsKey(part.Key) &&
                        GamePartData.NewParts[part.Key] &&
                        CoreDataShop.AllParts[part.Value.PartType].InVersion >= 122)
                    {
                        newItemSprite.gameObject.SetActive(true);
                        return;
                    }
                }
                // Hides the marker after each part that does not match, so the marker ends hidden
                // when no part matches. If the part list is empty, the marker keeps its previous
                // state.
                newItemSprite.gameObject.SetActive(false);
            }
        }

        private void checkSale()
        {
            // Hidden first, so a tile is marked only while the active event targets plane
            // categories, has type Discount25 and includes this category.
            saleSprite.gameObject.SetActive(false);
            if (GameEventsData.SomeGameEventIsActive)
            {
                var activeEvent = GameEventsData.ActiveGameEvent;
                if (activeEvent.CurrentEventTarget == GameEvent.EventTarget.PlaneCategory &&
                    activeEvent.CurrentEventType == GameEvent.EventType.Discount25 &&
                    activeEvent.HasCategory(category))
                {
                    saleSprite.gameObject.SetActive(true);
                }
            }
        }

        private void updateTextMeshCount()
        {
            // The badge's parent object is toggled, so a count of zero or less hides the whole
            // badge.
            if (AvailableCount > 0)
            {
                availableCountTextMesh.transform.parent.gameObject.SetActive(true);
                availableCountTextMesh.setText(AvailableCount.ToString());
            }
            else
            {
                availableCountTextMesh.transform.parent.gameObject.SetActive(false);
            }
        }

#endregion init

        void OnCategoryClicked()
        {
            // The stored callback from SetContent runs before the click sound plays.
            onClick(this);
            AudioManager.PlayFx(clickType);
        }
    }
}
