/*
 * Plain data holder pairing a plane category with a sprite name and a click handler.
 */
namespace RC.UI
{
    using System;

    using UnityEngine;

    class CategoryInfo
    {
	    public PlaneGetEquipment.PlaneCategory Category;
        public string SpriteName;
        public Action<PlaneShopCategory> OnClick;
    }
}
