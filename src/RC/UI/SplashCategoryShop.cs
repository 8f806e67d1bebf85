using System.Collections.Generic;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// The shop's first screen: one tile per shop category with the number of items the player
    /// can afford in it. A tile opens the parts shop (wheels, frames, utils) or the outfit shop
    /// (cockpits, clothes) showing that category; closing that shop comes back here.
    /// </summary>
    public class SplashCategoryShop : SplashBase
    {
        [SerializeField]
        private PlaneShopCategory planeShopCategoryPref;
        [SerializeField]
        private Transform trContent;
        [SerializeField]
        private tk2dUIItem btnReturn;

        private readonly List<PlaneShopCategory> planes = new List<PlaneShopCategory>();
        private readonly Dictionary<PlaneGetEquipment.PlaneCategory, int> availableCounts = new Dictionary<PlaneGetEquipment.PlaneCategory, int>();

        public int equipAvailableCount { get; private set; }
        public int partsAvailableCount { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            List<CategoryInfo> categories = new List<CategoryInfo>
            {
                new CategoryInfo { Category = PlaneGetEquipment.PlaneCategory.wheels, SpriteName = "category_wheels", OnClick = openPartsShop },
                new CategoryInfo { Category = PlaneGetEquipment.PlaneCategory.frames, SpriteName = "category_frames", OnClick = openPartsShop },
                new CategoryInfo { Category = PlaneGetEquipment.PlaneCategory.utils, SpriteName = "category_utils", OnClick = openPartsShop },
                new CategoryInfo { Category = PlaneGetEquipment.PlaneCategory.cockpits, SpriteName = "category_cockpits", OnClick = openEquipmentShop },
                new CategoryInfo { Category = PlaneGetEquipment.PlaneCategory.clothes, SpriteName = "category_clothes", OnClick = openEquipmentShop },
            };
            // Tiles are clones of the prefab laid out in a row centred on the content.
            float step = planeShopCategoryPref.TotalWidth;
            float left = -(categories.Count - 1) * step / 2f;
            for (int i = 0; i < categories.Count; i++)
            {
                PlaneShopCategory plane = Instantiate(planeShopCategoryPref);
                plane.transform.parent = trContent;
                plane.transform.localPosition = new Vector3(left + i * step, 0, 0);
                plane.SetContent(categories[i].Category, categories[i].SpriteName, categories[i].OnClick);
                planes.Add(plane);
            }
            planeShopCategoryPref.gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btnReturn.OnRelease += returnBtnClick;
            CalculateCount();
            foreach (PlaneShopCategory plane in planes)
            {
                plane.CheckIsNew();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnReturn.OnRelease -= returnBtnClick;
        }

        /// <summary>
        /// Counts, per category, the items the player can buy now (CoreDataShop's rules: owned
        /// and locked items drop out, event discounts apply) and shows them on the tiles.
        /// </summary>
        public void CalculateCount()
        {
            availableCounts[PlaneGetEquipment.PlaneCategory.wheels] =
                CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Wheel, PlaneGetEquipment.PlaneCategory.wheels);
            availableCounts[PlaneGetEquipment.PlaneCategory.frames] =
                CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Box, PlaneGetEquipment.PlaneCategory.frames);
            // Utils is every part that is neither a wheel nor a frame, as in the shop's sorting.
            availableCounts[PlaneGetEquipment.PlaneCategory.utils] =
                CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Special, PlaneGetEquipment.PlaneCategory.utils)
                + CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Energy, PlaneGetEquipment.PlaneCategory.utils)
                + CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Buff, PlaneGetEquipment.PlaneCategory.utils);
            availableCounts[PlaneGetEquipment.PlaneCategory.cockpits] =
                CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.cockpit, PlaneGetEquipment.PlaneCategory.cockpits);
            availableCounts[PlaneGetEquipment.PlaneCategory.clothes] =
                CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.helmet, PlaneGetEquipment.PlaneCategory.clothes)
                + CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.top_part, PlaneGetEquipment.PlaneCategory.clothes)
                + CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.bottom_part, PlaneGetEquipment.PlaneCategory.clothes);

            partsAvailableCount = availableCounts[PlaneGetEquipment.PlaneCategory.wheels]
                + availableCounts[PlaneGetEquipment.PlaneCategory.frames]
                + availableCounts[PlaneGetEquipment.PlaneCategory.utils];
            equipAvailableCount = availableCounts[PlaneGetEquipment.PlaneCategory.cockpits]
                + availableCounts[PlaneGetEquipment.PlaneCategory.clothes];

            foreach (PlaneShopCategory plane in planes)
            {
                plane.AvailableCount = availableCounts[plane.category];
            }
        }

        /// <summary>
        /// The shop is opened before it is sorted, so it is active when the sort lays out its
        /// cards.
        /// </summary>
        private void openPartsShop(PlaneShopCategory plane)
        {
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashPartShop);
            SplashController.Instance.splashPartShop.SortShopContentByType(plane.category);
        }

        private void openEquipmentShop(PlaneShopCategory plane)
        {
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashEquipmentShop);
            SplashController.Instance.splashEquipmentShop.SortShopContentByType(plane.category);
        }

        private void returnBtnClick()
        {
            menuUIItemClick();
        }
    }
}
