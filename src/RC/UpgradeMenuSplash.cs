/*
 * Shows a popup for upgrading one part: its localized name, level out of the cap, per-property
 * values with the gain of the next level, and the coin price. InitMenu activates and positions the
 * popup and fills it through updateData, which ends in updateCost; updateCost stores the possibly
 * discounted price in a field that btnUpgradeClick later charges. After a purchase the same path
 * refreshes the popup for the new level, and the popup closes once the stored price is no longer
 * affordable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using RC;
using RC.UI;
using RC.RoverPart;
using RC.Currency;

using RC.DataItem;

namespace RC
{
public class UpgradeMenuSplash : MonoBehaviour
{
    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }
	
	public bool IsPressed
	{
		// Counts as pressed while either the popup body or its upgrade button is held.
		get { return uiItem.IsPressed || btnUpgrade.IsPressed; }
	}

    [SerializeField]
    private tk2dSprite background;
    [SerializeField]
    private tk2dUIItem uiItem;
    [SerializeField]
    private Transform partNameTransform;
    [SerializeField]
    private tk2dTextMesh partName;
    [SerializeField]
    private tk2dTextMesh costMesh;
    [SerializeField]
    private tk2dTextMesh textMesh;

    [SerializeField]
    private tk2dTextMesh upgradeRange;

    [SerializeField]
    private tk2dSprite saleSprite;

    [Serializable]
    public struct PropertyRow
    {
        public Transform propertyRowRoot;
        public tk2dTextMesh nameMesh;
        public tk2dSprite iconSprite;
        public tk2dTextMesh valueMesh;
        public tk2dTextMesh upgradeMesh;
    }
    [SerializeField]
    private PropertyRow[] propertyRows;

    [SerializeField]
    private tk2dUIItem btnUpgrade;
    [SerializeField]
    private GameObject btnUpgradeGo;

    /// <summary>
    /// The part type is kept as an int and cast back wherever CoreDataShop needs the enum.
    /// </summary>
    private int typeForUpgrade;
    /// <summary>
    /// Price computed by updateCost, including any event discount, and charged by btnUpgradeClick.
    /// </summary>
    private int cost;

    private readonly float padding = 0.5f;

    #region properties
    /// <summary>
    /// Gets the width of billboard.
    /// </summary>
    public float Width
    {
        get { return 2.0f * background.GetBounds().extents.x; }
    }

    /// <summary>
    /// Gets the height of billboard.
    /// </summary>
    public float Height
    {
        get { return 2.0f * background.GetBounds().extents.y; }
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

    public void InitMenu(CoreDataShop.PartType typeOfPart, Vector2 position)
    {
        typeForUpgrade = (int)typeOfPart;
        gameObject.SetActive(true);

        transform.position = new Vector3(position.x, position.y, transform.position.z);
        partName.text = TextPresets.Get(CoreDataShop.AllParts[typeOfPart].LocalizationCodeName);

        partName.Commit();

        // Shrinks the name to fit the width minus padding on both sides, never enlarging it; with
        // Width 4 and text 6 wide the scale is 3/6 = 0.5, and text 2 wide clamps to 1.
        partNameTransform.localScale = Vector3.one * Mathf.Clamp01((Width - padding * 2.0f) / partName.GetEstimatedMeshBoundsForString(partName.text).size.x);

        updateData();
    }

    public void DisableMenu()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        btnUpgrade.OnRelease += btnUpgradeClick;
    }

    void OnDisable()
    {
        btnUpgrade.OnRelease -= btnUpgradeClick;
    }

    private void updateData()
    {
        CoreDataShop.PartType type = (CoreDataShop.PartType)typeForUpgrade;

        // Parts with a zero UpgradePriceCoeff cannot be upgraded and are shown as already at the
        // cap.
        int level = CoreDataShop.AllParts[type].UpgradePriceCoeff==0?GamePartData.MaxLvlUpdate : GamePartData.GetPartLevel(typeForUpgrade);

        upgradeRange.text = TextPresets.Get(TextPresets.UPGRADE) + ": " + level + "/" + GamePartData.MaxLvlUpdate;
        upgradeRange.Commit();

        List<DataItem.PartPropertyInfo> properties = CoreDataShop.AllParts[type].AllPartsPropertiesInfo;
        for(int i=0; i < propertyRows.Length; i++)
        {
            // Copying the struct is enough because its fields are object references, so edits
            // reach the scene objects.
            PropertyRow row = propertyRows[i];
            if(i<properties.Count)
            {
                DataItem.PartPropertyInfo.PartPropertyInfoType propType = properties[i].PartType;
                int lvl2 = GamePartData.GetPartLevel(type);
                row.propertyRowRoot.gameObject.SetActive(true);

                row.nameMesh.text = TextPresets.Get(TextPresets.PartPropertiesName[propType]);
                row.iconSprite.SetSprite((int)propType);
                // Values are shown rounded up at the part's current level.
                row.valueMesh.text = Mathf.CeilToInt(properties[i].GetValueWithLevel(lvl2)).ToString();

                row.upgradeMesh.text = string.Empty;
                // The gain is shown only for upgradable parts below the cap, and only when it
                // rounds up to more than zero.
                if (GamePartData.GetPartLevel(typeForUpgrade) < GamePartData.MaxLvlUpdate && CoreDataShop.AllParts[type].UpgradePriceCoeff != 0)
                {
                    int upgradeValue = Mathf.CeilToInt(properties[i].UpgradeValue);
                    if (upgradeValue > 0)
                        row.upgradeMesh.text = "+" + upgradeValue;
                }
                
            }
            else
            {
                row.propertyRowRoot.gameObject.SetActive(false);
            }
        }

        updateCost();
    }

    private void updateCost()
    {
        CoreDataShop.PartType type = (CoreDataShop.PartType)typeForUpgrade;
        saleSprite.gameObject.SetActive(false);
        // The same upgradable check as in updateData decides between the price with the button and
        // the max-level text.
        if (GamePartData.GetPartLevel(typeForUpgrade) < GamePartData.MaxLvlUpdate && CoreDataShop.AllParts[type].UpgradePriceCoeff != 0)
        {
            cost = GamePartData.CostOfUpgrade(typeForUpgrade);
            if (GameEventsData.SomeGameEventIsActive)
            {
                GameEvent activeEvent = GameEventsData.ActiveGameEvent;
                if (activeEvent.CurrentEventTarget == GameEvent.EventTarget.Upgrade && activeEvent.CurrentEventType == GameEvent.EventType.Discount25)
                {
					// The discount is truncated to an int before subtracting, so the price rounds
					// up: 1000 becomes 750, 101 becomes 76.
					cost -= (int)(((float)cost) * 0.25f);
                    saleSprite.gameObject.SetActive(true);
                }
            }
            costMesh.text = TextFormatter.FormatNumber(cost) + TextPresets.COINS;

            costMesh.Commit();

            btnUpgradeGo.gameObject.SetActive(true);
            textMesh.gameObject.SetActive(false);
        }
        else
        {
            textMesh.gameObject.SetActive(true);
            textMesh.text = TextPresets.Get(TextPresets.MAX_LEVEL);
            textMesh.Commit();

            btnUpgradeGo.gameObject.SetActive(false);
        }

    }

    private void btnUpgradeClick()
    {
        // Only the level is rechecked here; the price comes from the last updateCost.
        if (GamePartData.GetPartLevel(typeForUpgrade) < GamePartData.MaxLvlUpdate)
        {
            if (CurrencyManager.CanBuy(cost, CurrencyType.COINS))
            {
                // Upgrades first and then charges the stored cost, which was computed for the
                // previous level.
                GamePartData.UpgradePart((CoreDataShop.PartType)typeForUpgrade);
                CurrencyManager.Buy(cost, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.upgrade_part);

                // Refreshes the rows and recomputes the cost for the new level before saving and
                // logging.
                updateData();
                #region Save and Analytics
                CoreDataSaver.SaveProperty(typeForUpgrade);

                // Logs the level reached after the upgrade.
                RC.SDK.Analytics.Instance.LogEventBuyUpgradeItem(typeForUpgrade, GamePartData.GetPartLevel(typeForUpgrade));
                SDK.KiipSDK.SaveMoment(SDK.KiipSDK.part_upgrade, "UpgradeMenuSplash");
                
                // Closes the popup when the player can no longer pay the cost field as it stands
                // after the refresh.
                if(!CurrencyManager.CanBuy(cost, CurrencyType.COINS))
                {
                    DisableMenu();
                }
                #endregion Save and Analytics
            }
            else
            {
                // An unaffordable upgrade opens a message box with the price instead.
                MessageBox.instance.showMessageBox(cost);
            }
        }
    }

}
}
