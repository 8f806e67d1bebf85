/*
 * Dresses a figure and its cockpit from the shop's active equipment packs, mapping each body-part
 * element type to one of the serialized sprites. The map is built once, lazily, by whichever of
 * Awake or GetSpriteByType runs first, and Start then applies the packs. Each pass handles the
 * cockpit, then the helmet, then the top and bottom packs, looking up every pack ID in the shop's
 * full equipment set and skipping packs or sprites that are absent. UpdateSprite reruns the pass
 * after equipment changes.
 */
using UnityEngine;
using System.Collections.Generic;
using RC;

using RC.CarElement;
using RC.DataItem;

namespace RC
{
public class Hero : MonoBehaviour {
    /// <summary>
    /// Cabin ID that, outside the building states, is replaced by BigfootBottomCabinSpriteID with
    /// the roof joint switched by RoofJoint.EnableRoofJoint.
    /// </summary>
    private const int BigfootAssembledCabinSpriteID = 556;
    private const int BigfootBottomCabinSpriteID = 555;

    [SerializeField]
    public tk2dSprite headSprite;

    [SerializeField]
    public tk2dSprite neckSprite;
    [SerializeField]
    public tk2dSprite armSprite;
    [SerializeField]
    public tk2dSprite backarmSprite;
    [SerializeField]
    public tk2dSprite footSprite;
    [SerializeField]
    public tk2dSprite backfootSprite;
    [SerializeField]
    public tk2dSprite forearmSprite;
    [SerializeField]
    public tk2dSprite backforearmSprite;
    [SerializeField]
    public tk2dSprite legSprite;
    [SerializeField]
    public tk2dSprite backlegSprite;
    [SerializeField]
    public tk2dSprite bellySprite;
    [SerializeField]
    public tk2dSprite assSprite;
    [SerializeField]
    public tk2dSprite torsoSprite;

    [SerializeField]
    public tk2dSprite cockpitSprite;

    [SerializeField]
    public PartSPrCabin cabinProperties;

    /// <summary>
    /// Keyed by element type and filled once by loadAllSprites; entries may hold null when a
    /// serialized sprite is unassigned.
    /// </summary>
    public Dictionary<CoreDataShop.EquipmentElementType, tk2dSprite> allSprites = new Dictionary<CoreDataShop.EquipmentElementType, tk2dSprite>();

    void Awake()
    {
        loadAllSprites();
    }

    void Start()
    {
        updateSprite();
    }

    /// <summary>
    /// Builds the map first if needed, so it works even before Awake has run; returns null for
    /// types not in the map.
    /// </summary>
    public tk2dSprite GetSpriteByType(CoreDataShop.EquipmentElementType type)
    {
        loadAllSprites();
        if (allSprites.ContainsKey(type))
        {
            return allSprites[type];
        } else
        {
            return null;
        }
    }

    /// <summary>
    /// Only the cockpit is re-skinned here; the rest of the figure keeps its current sprites.
    /// </summary>
    public void SetCocpotSprite(tk2dSprite cockpitSprite)
    {
        this.cockpitSprite = cockpitSprite;
        customizeCocpit();
    }

    public void UpdateSprite()
    {
        updateSprite();
    }

    /// <summary>
    /// Cockpit and helmet use the pack ID as a single sprite ID, while the top and bottom packs
    /// carry per-element sprite lists.
    /// </summary>
    private void updateSprite()
    {

        #region Cockpit
        customizeCocpit();
        #endregion

        #region head
        customizeHelmet();
        #endregion

        customizeTopPart();
        customizeBottomPart();

    }
    private void customizeCocpit()
    {
        if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.cockpit) || cockpitSprite == null) return;
        if (CoreDataShop.AllEquipComplect.ContainsKey(CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.cockpit]))
        {
            int cockpitElementId = CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.cockpit];
            // The pack ID doubles as the sprite ID and is applied only if the collection contains
            // it.
            if (cockpitSprite.Collection.IsValidSpriteId(cockpitElementId)) cockpitSprite.SetSprite(cockpitElementId);

            // Without a game mode, or when the mode forbids cockpit changes, the sprite chosen
            // above is overwritten with fixed sprite 49.
            if (CoreData.gameMode == null || !CoreData.gameMode.CanChangeCockpit) cockpitSprite.SetSprite(49);

            if (CoreData.gameMode != null && CoreData.gameMode.CanChangeCockpit)
            {
                if (cabinProperties != null)
                {
                    // The bottom cabin is used only outside the none, carBuild and
                    // roverBuilderMenu states; in those states the assembled sprite stays and the
                    // roof joint is switched off.
                    if (cockpitElementId==BigfootAssembledCabinSpriteID && CoreData.gameState!=CoreData.GameState.none && CoreData.gameState!=CoreData.GameState.carBuild &&  CoreData.gameState != CoreData.GameState.roverBuilderMenu)
                    {
                        cockpitSprite.SetSprite(BigfootBottomCabinSpriteID);
                        // Here the roof joint follows RoofJoint.EnableRoofJoint, while every other
                        // branch turns it off.
                        cabinProperties.roofJoint.SwitchRoof(RoofJoint.EnableRoofJoint);
                    }
                    else
                        cabinProperties.roofJoint.SwitchRoof(false);
                }
            }
            else if (cabinProperties != null)
            {
                cabinProperties.roofJoint.SwitchRoof(false);
            }
        }
    }

    private void customizeHelmet()
    {
        if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.helmet) || headSprite == null) return;

        if (CoreDataShop.AllEquipComplect.ContainsKey(CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.helmet]))
        {
            int headSpriteId = CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.helmet];
            // As with the cockpit, the helmet pack ID is used directly as the head sprite ID.
            if (headSprite.Collection.IsValidSpriteId(headSpriteId)) headSprite.SetSprite(headSpriteId);
        }

    }

    private void customizeTopPart()
    {
        if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.top_part)) return;

        if (CoreDataShop.AllEquipComplect.ContainsKey(CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.top_part]))
        {
            EquipmentData eq = CoreDataShop.AllEquipComplect[CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.top_part]];
            // Each part pair maps an element type to a sprite ID; types with no sprite, or a null
            // one, are skipped.
            foreach(KeyValuePair<CoreDataShop.EquipmentElementType, int> map in eq.Parts)
            {
                if(allSprites.ContainsKey(map.Key) && allSprites[map.Key]!=null) {
                    allSprites[map.Key].SetSprite(map.Value);
                }
            }
        }
    }

    private void customizeBottomPart()
    {
        if (!CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.bottom_part)) return;

        if (CoreDataShop.AllEquipComplect.ContainsKey(CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.bottom_part]))
        {
            // Runs after customizeTopPart, so where both packs set the same element type the
            // bottom pack's sprite wins.
            EquipmentData eq = CoreDataShop.AllEquipComplect[CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.bottom_part]];
            foreach (KeyValuePair<CoreDataShop.EquipmentElementType, int> map in eq.Parts)
            {
                if (allSprites.ContainsKey(map.Key) && allSprites[map.Key]!=null)
                {
                    allSprites[map.Key].SetSprite(map.Value);
                }
            }
        }
    }

    private void loadAllSprites()
    {
        // A non-empty map means it was already built; without this guard the repeated Add calls
        // would throw on duplicate keys.
        if (allSprites.Count > 0) return;

        allSprites.Add(CoreDataShop.EquipmentElementType.hero_head, headSprite);

        allSprites.Add(CoreDataShop.EquipmentElementType.hero_neck, neckSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_arm, armSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_backarm, backarmSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_foot, footSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_backfoot, backfootSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_forearm, forearmSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_backforearm, backforearmSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_leg, legSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_backleg, backlegSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_belly, bellySprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_ass, assSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_torso, torsoSprite);
        allSprites.Add(CoreDataShop.EquipmentElementType.hero_cockpit, cockpitSprite);
    }

}
}
