/*
 * Holds the game's static shop catalogue and its rules: in-app purchase definitions, equipment and
 * rover part ids, prices, packs, trophies and seasonal event data. Every member is static and
 * shared across the game. AllEquipComplect, AllParts and AllTrophies start empty and nothing here
 * fills them, so the price and count helpers only give results once those maps are loaded.
 * Equipment changes go through PurchaseEquipment and ActivateEquipmentPack, which update shared
 * state, fire an Action and then persist through CoreDataSaver. GetPriceOfPart returns either a
 * price or a negative status code, and the lock checks and purchase counters read those codes.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using RC.Currency;
using RC.DataItem;
using RC.DataItem.Purchase;
using RC.Level;
using RC.RoverPart;
using RC.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;

namespace RC
{
   public class CoreDataShop
   {
      #region Constants

      // ==========> Statistics model constants

      public const int COMPLETE_LEVEL_DONATE = 1000;
      /// <summary>
      /// Together with BOX_SKUL_BONUS this sets the skull box reward: each rounded step of this
      /// distance is worth BOX_SKUL_BONUS, as computed in GetBonusForSkulFrame.
      /// </summary>
      public const int BOX_SKUL_DISTANCE = 100;
      public const int BOX_SKUL_BONUS = 100;

      //================> EVENTS <=====================

      public const string Halloween2016 = "Halloween2016";

      //================> EQUIPMENS TO EVENTS <=====================

      public const int EQUIP_HALLOWEEN_HERO_CABIN = 611;
      /// <summary>
      /// ShopItemId.helmet_halloween_halloween takes its value from this constant, so changing it
      /// also changes that enum member.
      /// </summary>
      public const int EQUIP_HALLOWEEN_HERO_HEAD = 612;

      #endregion


      #region Data

      public static DataItem.LevelConfigurations LevelConfig;

      #endregion

      #region Parametrs
      public static int CountOfCoinsPerTime = 5;

      public static int CountOfCoinsForFlip = 100;

      public static  readonly int COINS_FOR_HLOOT = 10;
      /// <summary>
      /// Starts empty and nothing in this class adds entries, so it must be filled before any
      /// lookup.
      /// </summary>
      public static Dictionary<Level.Level.LevelName, LevelProp> LevelsConfig = new Dictionary<Level.Level.LevelName, LevelProp>();

      /// <summary>
      /// Coin value of each money pickup. A loot type with no entry here would make a plain indexer
      /// lookup throw KeyNotFoundException.
      /// </summary>
      public static Dictionary<BaseLoot.LootType, int> LootCoins = new Dictionary<BaseLoot.LootType, int>()
      {
         {BaseLoot.LootType.Money01, 1},
         {BaseLoot.LootType.Money03, 3},
         {BaseLoot.LootType.Money05, 5}
      };

      public static int CoinsInDropBox = 50;

      public static int AdWatchesForSpins = 1;

      #endregion

      #region PurchaseParams

      public static int IapCarbonpackOptions = 1;

      #region TiersTimer

      /// <summary>
      /// Index i holds DAY_TIER_(i+1), so a zero-based tier index maps straight to its purchase
      /// type. The 14 entries run from DAY_TIER_1 to DAY_TIER_14.
      /// </summary>
      public static readonly PurchaseType[] TIERS_PURCHASE_TYPE = {
         PurchaseType.DAY_TIER_1, PurchaseType.DAY_TIER_2, PurchaseType.DAY_TIER_3,
         PurchaseType.DAY_TIER_4, PurchaseType.DAY_TIER_5, PurchaseType.DAY_TIER_6,
         PurchaseType.DAY_TIER_7, PurchaseType.DAY_TIER_8, PurchaseType.DAY_TIER_9,
         PurchaseType.DAY_TIER_10, PurchaseType.DAY_TIER_11, PurchaseType.DAY_TIER_12,
         PurchaseType.DAY_TIER_13, PurchaseType.DAY_TIER_14
      };



      #endregion

   
      /// <summary>
      /// Stays NONE until it is set. NONE is also what GetPurchaseTypeByProductID returns for an
      /// unknown product.
      /// </summary>
      public static PurchaseType MostPopularCointPack = PurchaseType.NONE;

      #region Purchases

      /// <summary>
      /// Values are implicit and sequential from NONE = 0, so inserting a member shifts every later
      /// value. Anything kept or compared as an int would then change meaning.
      /// </summary>
      public enum PurchaseType
      {
         NONE,
         TOKENS_10,
         WATCH_VIDEO,
         FACEBOOK_LIKE,
         COINS_PACK_1,
         COINS_PACK_2,
         COINS_PACK_3,
         COINS_PACK_4,
         STARTER_PACK,
         STARTER_PACK_UP,
         STARTER_PACK_2,
         STARTER_PACK_2_UP,
         CARBONPACK1,
         CARBONPACK2,
         CARBONPACK3,
         CARBONPACK4,
         SPINSPACK1,
         /// <summary>
         /// Declared after SPINSPACK1, so the coin packs are not one contiguous range: COINS_PACK_1
         /// to COINS_PACK_4 are 4 to 7 and COINS_PACK_5 is 17.
         /// </summary>
         COINS_PACK_5,
         DAY_TIER_1,
         DAY_TIER_2,
         DAY_TIER_3,
         DAY_TIER_4,
         DAY_TIER_5,
         DAY_TIER_6,
         DAY_TIER_7,
         DAY_TIER_8,
         DAY_TIER_9,
         DAY_TIER_10,
         DAY_TIER_11,
         DAY_TIER_12,
         DAY_TIER_13,
         DAY_TIER_14,
         CANDY1,
         CANDY2,
         /// <summary>
         /// An alias with the same value as COINS_PACK_1 (4), not a new member. A loop from here up
         /// to COINS_PACK_4 covers packs 1 to 4 only.
         /// </summary>
         COINS_PACK_START = COINS_PACK_1
      }


      /// <summary>
      /// The collection initializer calls Add, so a duplicate key throws when the class is first
      /// initialised. The product-id lookups below match on the id string, so each id has to be
      /// unique across entries. FACEBOOK_LIKE and WATCH_VIDEO use other info types, which take only
      /// a reward.
      /// </summary>
      public static Dictionary<PurchaseType, PurchaseInfo> Purchases = new Dictionary<PurchaseType, PurchaseInfo>
      {
         {
            PurchaseType.TOKENS_10,
            new CoinsPurchaseInfo(PurchaseType.TOKENS_10, "icon_shop_xmas_tokens", TextPresets.TOKENS_PACK_10_DESCRIPTION
                                  , new CurrencyItem(10, CurrencyType.TOKENS), "com.torralio.rovercraft", "tokens1", ProductType.Consumable, 0)
         },
         {
            PurchaseType.FACEBOOK_LIKE,
            new FacebookLikeInfo(new CurrencyItem(500, CurrencyType.COINS))
         },
         {
            PurchaseType.WATCH_VIDEO,
            new VideoAdInfo(new CurrencyItem(50, CurrencyType.COINS))
         },
         //Coins
         {
            PurchaseType.COINS_PACK_1, new CoinsPurchaseInfo(PurchaseType.COINS_PACK_1,
                                                          "icon_shop_bag",
                                                          TextPresets.COINS_PACK_1_DESCRIPTION,
                                                          new CurrencyItem(10000, CurrencyType.COINS),
                                                          "com.torralio.rovercraft",
                                                          "coins1", ProductType.Consumable, 2)
         },
         {
            PurchaseType.COINS_PACK_2, new CoinsPurchaseInfo(PurchaseType.COINS_PACK_2,
                                                          "icon_shop_pack",
                                                          TextPresets.COINS_PACK_2_DESCRIPTION,
                                                          new CurrencyItem(30000, CurrencyType.COINS),
                                                          "com.torralio.rovercraft",
                                                          "coins2", ProductType.Consumable, 5)
         },
         {
            PurchaseType.COINS_PACK_3, new CoinsPurchaseInfo(PurchaseType.COINS_PACK_3,
                                                          "icon_shop_sack",
                                                          TextPresets.COINS_PACK_3_DESCRIPTION,
                                                          new CurrencyItem(75000, CurrencyType.COINS),
                                                          "com.torralio.rovercraft",
                                                          "coins3", ProductType.Consumable, 10)
         },
         {
            PurchaseType.COINS_PACK_4, new CoinsPurchaseInfo(PurchaseType.COINS_PACK_4,
                                                          "icon_shop_truck",
                                                          TextPresets.COINS_PACK_4_DESCRIPTION,
                                                          new CurrencyItem(125000, CurrencyType.COINS),
                                                          "com.torralio.rovercraft",
                                                          "coins4", ProductType.Consumable, 20)
         },
         {
            PurchaseType.COINS_PACK_5, new CoinsPurchaseInfo(PurchaseType.COINS_PACK_5,
                                                          "icon_shop_mount",
                                                          TextPresets.COINS_PACK_5_DESCRIPTION,
                                                          new CurrencyItem(500000, CurrencyType.COINS),
                                                          "com.torralio.rovercraft",
                                                          "coins5", ProductType.Consumable, 30)
         },
         {
            PurchaseType.SPINSPACK1,
            new PackPurchaseInfo(PurchaseType.SPINSPACK1,
                                 "com.torralio.rovercraft", "5spins", ProductType.Consumable, 25)
         },
         {
            PurchaseType.STARTER_PACK,
            new PackPurchaseInfo(PurchaseType.STARTER_PACK,
                                 "com.torralio.rovercraft", "starterpack", ProductType.NonConsumable, 1)
         },
         {
            PurchaseType.STARTER_PACK_UP,
            new PackPurchaseInfo(PurchaseType.STARTER_PACK_UP,
                                 "com.torralio.rovercraft", "starterpackup", ProductType.NonConsumable, 3)
         },
         {
            PurchaseType.STARTER_PACK_2,
            new PackPurchaseInfo(PurchaseType.STARTER_PACK_2,
                                 "com.torralio.rovercraft", "starterpack2", ProductType.NonConsumable, 3)
         },
         {
            PurchaseType.STARTER_PACK_2_UP,
            new PackPurchaseInfo(PurchaseType.STARTER_PACK_2_UP,
                                 "com.torralio.rovercraft", "starterpack2up", ProductType.NonConsumable, 6)
         },
         {
            PurchaseType.CARBONPACK1,
            new PackPurchaseInfo(PurchaseType.CARBONPACK1,
                                 "com.torralio.rovercraft", "carbonpack1", ProductType.NonConsumable, 5)
         },
         {
            PurchaseType.CARBONPACK2,
            new PackPurchaseInfo(PurchaseType.CARBONPACK2,
                                 "com.torralio.rovercraft", "carbonpack2", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.CARBONPACK3,
            new PackPurchaseInfo(PurchaseType.CARBONPACK3,
                                 "com.torralio.rovercraft", "carbonpack3", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.CARBONPACK4,
            new PackPurchaseInfo(PurchaseType.CARBONPACK4,
                                 "com.torralio.rovercraft", "carbonpack4", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_1,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_1,
                                 "com.torralio.rovercraft", "tier1", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_2,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_2,
                                 "com.torralio.rovercraft", "tier2", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_3,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_3,
                                 "com.torralio.rovercraft", "tier3", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_4,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_4,
                                 "com.torralio.rovercraft", "tier4", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_5,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_5,
                                 "com.torralio.rovercraft", "tier5", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_6,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_6,
                                 "com.torralio.rovercraft", "tier6", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_7,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_7,
                                 "com.torralio.rovercraft", "tier7", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_8,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_8,
                                 "com.torralio.rovercraft", "tier8", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_9,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_9,
                                 "com.torralio.rovercraft", "tier9", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_10,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_10,
                                 "com.torralio.rovercraft", "tier10", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_11,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_11,
                                 "com.torralio.rovercraft", "tier_11", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_12,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_12,
                                 "com.torralio.rovercraft", "tier12", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_13,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_13,
                                 "com.torralio.rovercraft", "tier13", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.DAY_TIER_14,
            new PackPurchaseInfo(PurchaseType.DAY_TIER_14,
                                 "com.torralio.rovercraft", "tier14", ProductType.NonConsumable, 10)
         },
         {
            PurchaseType.CANDY1,
            new PackPurchaseInfo(PurchaseType.CANDY1,
                                 "com.torralio.rovercraft", "candy1", ProductType.Consumable, 10)
         },
         {
            PurchaseType.CANDY2,
            new PackPurchaseInfo(PurchaseType.CANDY2,
                                 "com.torralio.rovercraft", "candy2", ProductType.Consumable, 10)
         }
      };

      /// <summary>
      /// Scans the catalogue values linearly and keeps only entries that cast to
      /// InApplicationPurchaseInfo; the first one whose ProductID equals the argument wins. Because
      /// ids are unique, dictionary order does not change the result. An unknown id, or null
      /// (Equals with null is false), ends the scan with NONE.
      /// </summary>
      public static PurchaseType GetPurchaseTypeByProductID(string productID)
      {
         foreach (var purchase in Purchases.Values)
         {
            InApplicationPurchaseInfo inAppPurchase = purchase as InApplicationPurchaseInfo;

            if (inAppPurchase != null && inAppPurchase.ProductID.Equals(productID))
            {
               return inAppPurchase.PurchaseType;
            }
         }

         return PurchaseType.NONE;
      }

      /// <summary>
      /// Uses the same scan as GetPurchaseTypeByProductID but returns StatMoney of the match. A
      /// miss returns 0, so a miss and a real StatMoney of 0 look the same.
      /// </summary>
      public static int GetPurchaseMoneyByProductID(string productID)
      {
         foreach (var purchase in Purchases.Values)
         {
            InApplicationPurchaseInfo inAppPurchase = purchase as InApplicationPurchaseInfo;

            if (inAppPurchase != null && inAppPurchase.ProductID.Equals(productID))
            {
               return inAppPurchase.StatMoney;
            }
         }

         return 0;
      }

      /// <summary>
      /// Only CoinsPurchaseInfo entries match here, so a pack id such as "starterpack" falls
      /// through to the fallback, a new zero-coin item.
      /// </summary>
      public static CurrencyItem GetCameCoinsByProductID(string productID)
      {
         foreach (var purchase in Purchases.Values)
         {
            CoinsPurchaseInfo coinpurchase = purchase as CoinsPurchaseInfo;

            if (coinpurchase != null && coinpurchase.ProductID.Equals(productID))
            {
               return coinpurchase.GameCoins;
            }
         }

         return new CurrencyItem(0, CurrencyType.COINS);
      }

      /// <summary>
      /// Builds a new list on each call from every entry that casts to InApplicationPurchaseInfo,
      /// in dictionary enumeration order. Entries of other types become null after the cast and are
      /// removed by the filter.
      /// </summary>
      public static List<string> GetAvailableProductIDs()
      {
         return Purchases.Values
                .Select(p => p as InApplicationPurchaseInfo)
                .Where(p => p != null)
                .Select(p => p.ProductID)
                .ToList();
      }

      #endregion


      #endregion

      #region Equipment

      public enum EquipmentElementType
      {
         hero_head,
         hero_neck,
         hero_arm,
         hero_backarm,
         hero_foot,
         hero_backfoot,
         hero_forearm,
         hero_backforearm,
         hero_leg,
         hero_backleg,
         hero_belly,
         hero_ass,
         hero_torso,
         hero_cockpit,
         hero_top,
         hero_bottom
      }

      /// <summary>
      /// These categories are the values of AllEquipComplectCategory and the keys of
      /// ActiveEquipmentPack. GetCountOfCocpits and GetCountOfClothes split them into cockpit
      /// versus the other three.
      /// </summary>
      public enum EquipmentPackType
      {
         helmet,
         top_part,
         bottom_part,
         cockpit
      }

      // Values are the equipment asset ids (keys of AllEquipComplect). Ids the code names: 119-124, 160-165,
      // 199, the carbon and starter packs, the Halloween list and EQUIP_HALLOWEEN_HERO_HEAD; the rest start at 700.
      public enum ShopItemId
      {
         helmet_cosmonaut = 120,
         helmet_hitech = 119,
         helmet_astronaut = 121,
         helmet_skull = 124,
         helmet_biker = 123,
         helmet_robot = 122,
         helmet_horned = 199,
         helmet_xmas = 700,
         helmet_starterpack = 263,
         helmet_carbon = 248,
         helmet_swat = 701,
         helmet_airforce = 702,
         helmet_chilly = 703,
         helmet_cyber = 704,
         helmet_prot = 705,
         helmet_shark = 706,
         helmet_diver = 707,
         helmet_deadahead = 708,
         helmet_ufo = 709,
         helmet_monk = 710,
         helmet_assassin = 711,
         helmet_watery = 712,
         helmet_halloween_franky = 431,
         helmet_halloween_skelly = 435,
         helmet_halloween_witch = 423,
         helmet_halloween_death = 426,
         helmet_halloween_devil = 436,
         helmet_halloween_ghost = 432,
         helmet_halloween_mummy = 430,
         helmet_halloween_werwolf = 428,
         helmet_halloween_zombie = 425,
         helmet_deer = 713,
         helmet_elf = 714,
         helmet_krampus = 715,
         helmet_snowman = 716,
         helmet_dino = 717,
         helmet_alien = 718,
         helmet_halloween_halloween = EQUIP_HALLOWEEN_HERO_HEAD,
         torso_hitech = 163,
         torso_astronaut = 164,
         torso_cosmonaut = 165,
         torso_xmas = 719,
         torso_starterpack = 264,
         torso_carbon = 249,
         torso_watery = 720,
         torso_halloween_franky = 329,
         torso_halloween_skelly = 333,
         torso_halloween_witch = 342,
         torso_halloween_death = 327,
         torso_halloween_devil = 326,
         torso_halloween_ghost = 334,
         torso_halloween_mummy = 331,
         torso_halloween_werwolf = 339,
         torso_halloween_zombie = 343,
         torso_deer = 721,
         torso_elf = 722,
         torso_krampus = 723,
         torso_snowman = 724,
         torso_dino = 725,
         torso_alien = 726,
         legs_hitech = 160,
         legs_astronaut = 162,
         legs_cosmonaut = 161,
         legs_xmas = 727,
         legs_starterpack = 268,
         legs_carbon = 250,
         legs_watery = 728,
         legs_halloween_franky = 328,
         legs_halloween_skelly = 330,
         legs_halloween_witch = 340,
         legs_halloween_death = 332,
         legs_halloween_devil = 335,
         legs_halloween_ghost = 341,
         legs_halloween_mummy = 337,
         legs_halloween_werwolf = 338,
         legs_halloween_zombie = 336,
         legs_deer = 729,
         legs_elf = 730,
         legs_krampus = 731,
         legs_snowman = 732,
         legs_dino = 733,
         legs_alien = 734,
      }

      /// <summary>
      /// Equipment data keyed by int id, the same numbers as ShopItemId. GetPriceOfEquip and
      /// GetMaxPurchaseEquipmentOfType index it directly.
      /// </summary>
      public static Dictionary<int, EquipmentData> AllEquipComplect = new Dictionary<int, EquipmentData>();
      /// <summary>
      /// PurchaseEquipment accepts only ids present here. GetMaxPurchaseEquipmentOfType indexes
      /// this map for every key of AllEquipComplect, so both maps need the same keys or that loop
      /// throws.
      /// </summary>
      public static Dictionary<int, EquipmentPackType> AllEquipComplectCategory = new Dictionary<int, EquipmentPackType>();

      /// <summary>
      /// Holds one active id per category. ActivateEquipmentPack only overwrites keys that already
      /// exist, so each category must be seeded before activation can change it.
      /// </summary>
      public static Dictionary<EquipmentPackType, int> ActiveEquipmentPack = new Dictionary<EquipmentPackType, int>();

      /// <summary>
      /// Owned equipment ids. PurchaseEquipment adds an id only if it is absent, and every lookup
      /// is a linear Contains.
      /// </summary>
      public static List<int> ListPurchasedEquipmentId = new List<int>();

      /// <summary>
      /// Both actions start as empty lambdas, so invoking them with no subscribers cannot throw.
      /// Subscribers should use += because = would replace earlier handlers.
      /// </summary>
      public static Action<EquipmentPackType, int> NewEquipmentIsActive = (type, equipmentID) => { };

      public static Action<int> NewEquipmentWasPurchased = (equipmentID) => { };

      public static List<int> HalloweenEquipment = new List<int>{431, 435, 423, 426, 436, 432, 430, 428, 425, 424, 475, 329, 333,
                                                                 342, 327, 326, 334, 331, 339, 343, 476, 328, 330, 340, 332, 335, 341, 337,
                                                                 338, 336};

      /// <summary>
      /// 263, 264 and 268 are the helmet, torso and legs starterpack ids in ShopItemId.
      /// AllEquipmentWasPurchased over this list ignores order.
      /// </summary>
      public static List<int> EquipmentsForStarterPack = new List<int>
      {
         262,
         264,
         263,
         268
      };

      /// <summary>
      /// 248, 249 and 250 are the carbon helmet, torso and legs ids in ShopItemId.
      /// </summary>
      public static List<int> EquipmentsForCarbonPack = new List<int>
      {
         242,
         250,
         249,
         248
      };

      public static List<int> UpgradePrices = new List<int> {
         20, 80, 200, 400, 700, 1000, 1500, 2100, 3000, 5000
      };

      /// <summary>
      /// Returns false with a warning only for ids missing from AllEquipComplectCategory. Buying an
      /// id that is already owned returns true without adding it again or firing
      /// NewEquipmentWasPurchased, but the save still runs on every accepted call.
      /// </summary>
      public static bool PurchaseEquipment(int equipmentID)
      {
         if (!AllEquipComplectCategory.ContainsKey(equipmentID))
         {
            Debug.LogWarning("Incorrect equipmentID: " + equipmentID);

            return false;
         }
         if (!ListPurchasedEquipmentId.Contains(equipmentID))
         {
            ListPurchasedEquipmentId.Add(equipmentID);

            NewEquipmentWasPurchased(equipmentID);
         }

         // The save runs after the list update and the event, so the saved list includes the new
         // id.
         CoreDataSaver.SavePurchasedEquipment();

         return true;
      }

      public static bool EquipmentWasPurchased(int equipmentID)
      {
         return ListPurchasedEquipmentId.Contains(equipmentID);
      }

      /// <summary>
      /// Returns true for an empty list and stops at the first id that is not owned. A null list
      /// throws when foreach enumerates it.
      /// </summary>
      public static bool AllEquipmentWasPurchased( List<int> equipmentsID)
      {
         foreach (var id in equipmentsID)
         {
            if(!EquipmentWasPurchased(id))
               return false;
         }

         return true;
      }

      /// <summary>
      /// Does nothing for ids the player does not own. For an owned id the category entry is
      /// replaced only if it already exists. Otherwise a warning is logged, but
      /// NewEquipmentIsActive still fires and the save still runs.
      /// </summary>
      public static void ActivateEquipmentPack(EquipmentPackType type, int equipmentID)
      {
         if (!ListPurchasedEquipmentId.Contains(equipmentID))
            return;

         if (ActiveEquipmentPack.ContainsKey(type))
         {
            ActiveEquipmentPack[type] = equipmentID;
         }
         else
         {
            Debug.LogWarning("RC CoreDataShop: new equipment " + type + " " + equipmentID + " not active.");
         }

         NewEquipmentIsActive(type, equipmentID);

         CoreDataSaver.SaveUseEquipment();
      }

      /// <summary>
      /// Returns -1 as the owned marker and the data price otherwise. An unowned id missing from
      /// AllEquipComplect makes the indexer throw KeyNotFoundException.
      /// </summary>
      public static int GetPriceOfEquip(int equipID)
      {
         if (ListPurchasedEquipmentId.Contains(equipID))
            return -1;
         else
            return AllEquipComplect[equipID].Price;
      }

      /// <summary>
      /// Returns true only for the -1 marker from GetPriceOfEquip, which means the item is owned.
      /// Any other value, including 0, returns false.
      /// </summary>
      public static bool IsLockedBuyEquip(int equipID)
      {
         int price = GetPriceOfEquip(equipID);

         switch (price)
         {
            case -1:
               return true;
            default:
               return false;
         }
      }


      /// <summary>
      /// Counts over the category map's keys, so each id counts once even if the owned list held it
      /// twice. Owned ids with no category are not counted. This count plus GetCountOfClothes
      /// equals all owned ids that have a category.
      /// </summary>
      public static int GetCountOfCocpits
      {
         get
         {
            return (from x in AllEquipComplectCategory
                    where ListPurchasedEquipmentId.Contains(x.Key) &&
                          x.Value == EquipmentPackType.cockpit
                    select x).Count();
         }
      }

      public static int GetCountOfClothes
      {
         get
         {
            return (from x in AllEquipComplectCategory
                    where ListPurchasedEquipmentId.Contains(x.Key) &&
                          x.Value != EquipmentPackType.cockpit
                    select x).Count();
         }
      }

      /// <summary>
      /// Counts how many single unowned items of one category the player could afford right now.
      /// Each item is checked alone with CurrencyManager.CanBuyItem, so this is not how many fit in
      /// the wallet together. planeShopCategory only affects the discount check.
      /// </summary>
      public static int GetMaxPurchaseEquipmentOfType(EquipmentPackType equipmentType,
                                                 PlaneGetEquipment.PlaneCategory planeShopCategory = PlaneGetEquipment.PlaneCategory.None)
      {
         List<CurrencyItem> currenciesItem = new List<CurrencyItem>();

         foreach (var pair in AllEquipComplect)
         {
            if (AllEquipComplectCategory[pair.Key] == equipmentType)
            {
               int eqiupmentCost = AllEquipComplect[pair.Key].Price;
               CurrencyType eqiupmentCurrencyType = AllEquipComplect[pair.Key].CurType;

               // A Discount25 event aimed at plane categories cuts coin prices by a truncated
               // quarter. For example, 1000 becomes 750, and 333 becomes 333 - 83 = 250.
               if (GameEventsData.SomeGameEventIsActive && eqiupmentCurrencyType == CurrencyType.COINS)
               {
                  GameEvent ge = GameEventsData.ActiveGameEvent;
                  if ((ge.CurrentEventTarget == GameEvent.EventTarget.PlaneCategory) &&
                      (ge.CurrentEventType == GameEvent.EventType.Discount25) &&
                      (ge.HasCategory(planeShopCategory)))
                  {
                     eqiupmentCost -= (int)(eqiupmentCost * 0.25);
                  }
               }

               // During the Xmas special event, coin and token items both count and the SubWin
               // check is skipped. Otherwise only coin items whose SubWin is Null count. Both
               // branches skip owned ids and need a price above zero, so free items are not
               // counted.
               if (CoreData.ActiveSpecialEvents.Contains("Xmas2015"))
               {
                  if (eqiupmentCost > 0)
                  {
                     if ((AllEquipComplect[pair.Key].CurType == CurrencyType.COINS) || (AllEquipComplect[pair.Key].CurType == CurrencyType.TOKENS))
                     {
                        if (!ListPurchasedEquipmentId.Contains(pair.Key))
                        {
                           currenciesItem.Add(new CurrencyItem(eqiupmentCost, eqiupmentCurrencyType));
                        }
                     }
                  }
               }
               else
               {
                  if ((eqiupmentCost > 0) && (AllEquipComplect[pair.Key].CurType == CurrencyType.COINS) &&
                      !ListPurchasedEquipmentId.Contains(pair.Key) &&
                      (pair.Value.SubWin == SplashController.SplashNames.Null))
                  {
                     currenciesItem.Add(new CurrencyItem(eqiupmentCost, eqiupmentCurrencyType));
                  }
               }
            }
         }

         var max = 0;

         for (var i = 0; i < currenciesItem.Count; i++)
         {
            if (CurrencyManager.CanBuyItem(currenciesItem[i]))
            {
               max++;
            }
         }

         return max;
      }

      #endregion

      #region Parts

      /// <summary>
      /// The explicit values are not in order, and any int cast to PartType relies on them. Locked
      /// = -1 and None = 0 lie outside the numbered parts.
      /// </summary>
      public enum PartType
      {
         Locked = -1,
         None = 0,
         box_base = 25,
         gyroscope = 33,
         battery_base = 29,
         turbine = 32,
         wheel_roller = 101,
         wheel_base = 30,    //Basic
         wheel_nofriction = 24, //Nofriction
         wheel_steel = 31,
         cabin = 49,
         battery_accumulator = 166,
         L0_TEST = 26,
         corner_triframe = 15,
         wheel_sport = 16,
         box_skul = 80, //Skull
         box_hardy = 77, // Hardy
         exhaust = 191,
         jet = 109,
         corner_base = 110, // Basic
         box_starterpack = 10,
         corner_starterpack = 13,
         battery_starterpack = 11,
         wheel_starterpack = 36,
         box_xmas_ho = 74,
         wheel_xmas = 75,
         corner_xmas = 97,
         box_xmas_lights = 98,
         //Biozol
         wheel_carbon_generator = 234,
         //Carbon
         wheel_carbon = 4,
         battery_carbon = 241,
         box_carbon = 240,
         corner_carbon = 239,
         spoiler_carbon = 247,

         exhaust_bigfoot = 541,
         tank_bigfoot = 310,
         bumper_bigfoot = 553,
         corner_bigfoot = 245,
         halfBox_bigfoot = 309,
         box_bigfoot = 244,
         wheel_bigfoot_front = 546,
         wheel_bigfoot_back = 547,
         //===========<Halloween 2016 Event>=========
         wheel_halloween_front = 614,
         wheel_halloween_back = 613,
         battery_halloween = 607,
         exhaust_halloween = 606,
         corner_halloween = 608,
         box_halloween = 610,
         corner_halloween_light = 609,
      }

      /// <summary>
      /// PartData.Category holds one of these values, and GetMaxPurchasePartsOfType filters on it.
      /// </summary>
      public enum PartCategory
      {
         None,
         Wheel,
         Box,
         Special,
         Energy, //Battery, Turbine
         Buff, //Corners
      }

      /// <summary>
      /// Part definitions keyed by type; the map starts empty. When a type is missing, the helpers
      /// fall back to the -3 price code, a property value of 0 or the COINS currency.
      /// </summary>
      public static Dictionary<PartType, PartData> AllParts = new Dictionary<PartType, PartData>();

      #region StartePack

      /// <summary>
      /// Repeated entries count separately: six parts in all, two of them corners and two of them
      /// wheels.
      /// </summary>
      public static List<PartType> PartsForStarterPack = new List<PartType>
      {
         PartType.box_starterpack,
         PartType.corner_starterpack, 
         PartType.corner_starterpack,
         PartType.battery_starterpack,
         PartType.wheel_starterpack, 
         PartType.wheel_starterpack
      };

      #endregion

      #region CarbonPack

      /// <summary>
      /// Ten parts: two each of carbon wheel, box, corner and battery, plus one generator wheel and
      /// one spoiler.
      /// </summary>
      public static List<PartType> PartsForCarbonPack = new List<PartType>
      {
         PartType.wheel_carbon,
         PartType.wheel_carbon,
         PartType.box_carbon,
         PartType.box_carbon,
         PartType.corner_carbon,
         PartType.corner_carbon,
         PartType.battery_carbon,
         PartType.battery_carbon,
         PartType.wheel_carbon_generator,
         PartType.spoiler_carbon
      };

      #endregion

      #region XmasEvent

      private static Gift XmasGift = new Gift(new CurrencyItem(0, CurrencyType.TOKENS));

      private static SpecialEventItem.InformationWindow InformationXmasWnd =
         new SpecialEventItem.InformationWindow(TextPresets.Christmas_Gifts,
                                                TextPresets.Collect_christmas_gifts,
                                                479);

      private static string congratulationsXmasText = TextPresets.Santa_flew_away;

      private static string notificationXmasText = TextPresets.Christmas_event_started;

     

      #endregion

      #region SpecialEvents

      /// <summary>
      /// Built when the class initialises. init takes the event name, a numeric argument and the
      /// start and end times. The fluent setters then attach the timer-button action and both
      /// completion handlers from HalloweenIsOverOffer.
      /// </summary>
      public static SpecialEventItem Halloween2016EventItem =
         new HalloweenSpecialEventItem().init(Halloween2016,
                                              321,
                                              new DateTime(2016, 10, 24, 0, 0, 0),
                                              new DateTime(2016, 10, 30, 23, 59, 0))
                                        .SetTimerButtonClickAction(specialEventItem =>
                                                                   {
                                                                      // This is read when the button is clicked, not when
                                                                      // the field is built, so SplashController.Instance
                                                                      // only has to exist by then.
                                                                      var eventOffer = SplashController.Instance.halloweenEventOffer;
                                                                      eventOffer.OpenSplash();
                                                                      eventOffer.showOpenButton = false;
                                                                   })
                                        .SetEventIsCompletedAction(HalloweenIsOverOffer.Halloween2016EventIsCompleted)
                                        .SetOnEventCompleteAction(HalloweenIsOverOffer.Halloween2016OnEventComplete);

      //==================HLOOT FOR HALLOWEEN 2016 =========================
      public static Dictionary<Level.Level.LevelName, int[]> DayAccessToCandy = new Dictionary<Level.Level.LevelName, int[]>()
      {
         {Level.Level.LevelName.Halloween, new[]{24, 25, 26, 27, 28, 29, 30} },
         {Level.Level.LevelName.Earth, new[]{25, 28} },
         {Level.Level.LevelName.Mercury, new[]{24, 27, 30} },
         {Level.Level.LevelName.Venus, new[]{26, 29} },
         {Level.Level.LevelName.Mars, new[]{24, 26, 28, 30} },
         {Level.Level.LevelName.PSO318, new[]{25, 27, 29} },
         {Level.Level.LevelName.Charon, new[]{25, 29} },
         {Level.Level.LevelName.Uranus, new[]{26, 30} },
         {Level.Level.LevelName.Neptune, new[]{27} },
         {Level.Level.LevelName.Cyber931, new[]{24, 28} },
         {Level.Level.LevelName.Pandora, new[]{25, 27, 29} },
         {Level.Level.LevelName.Polaris, new[]{24, 28} },
         {Level.Level.LevelName.Steamcraft, new[]{26, 30} },
         {Level.Level.LevelName.Comet, new[]{24, 26, 28, 30} },
         {Level.Level.LevelName.Enceladus, new[]{25, 27, 29} }
      };

      /// <summary>
      /// UpdateTodaysLevelsForAccessToCandy rebuilds this list and HasLevelAccessToCandy reads it.
      /// It is empty until the first update and goes stale when the UTC day changes.
      /// </summary>
      private static List<Level.Level.LevelName> todaysLevelsForAccessToCandy = new List<Level.Level.LevelName>();

      /// <summary>
      /// Matches only the UTC day of the month, not the month. On day 27, for example,
      /// DayAccessToCandy lets in Halloween, Mercury, PSO318, Neptune, Pandora and Enceladus. The
      /// list is cleared first, so while the event is inactive it stays empty and no level has
      /// access.
      /// </summary>
      public static void UpdateTodaysLevelsForAccessToCandy()
      {
         int day = DateTime.UtcNow.Day;

         todaysLevelsForAccessToCandy.Clear();
         // Without braces this if guards the whole foreach that follows. The Clear above runs
         // whether or not the event is active.
         if (CoreData.EventActive(Halloween2016))
         foreach (var levelName in DayAccessToCandy.Keys)
         {
            if (Array.IndexOf(DayAccessToCandy[levelName], day) >= 0)
            {
               todaysLevelsForAccessToCandy.Add(levelName);
            }
         }
      }

      /// <summary>
      /// Casts the int to LevelName. An id with no matching level simply fails Contains and returns
      /// false.
      /// </summary>
      public static bool HasLevelAccessToCandy(int levelID)
      {
         return todaysLevelsForAccessToCandy.Contains((Level.Level.LevelName)levelID);
      }

      /// <summary>
      /// Pairs a cost value with a part type, one element per step of Halloween2016Challenges.
      /// </summary>
      public struct Halloween2016Challenge
      {
         public int cost;

         public PartType part;
      }

      /// <summary>
      /// Seven entries in ascending cost, starting at 0. Entry i is the step numbered i+1 in the
      /// inline comments.
      /// </summary>
      public static Halloween2016Challenge[] Halloween2016Challenges = new[]
      {
         //1 - Free
         new Halloween2016Challenge() {cost = 0, part = PartType.corner_halloween},
         //2 - 200 Challenges
         new Halloween2016Challenge() {cost = 200, part = PartType.box_halloween},
         //3 - 500 Challenges
         new Halloween2016Challenge() {cost = 500, part = PartType.battery_halloween},
         //4 - 1000 Challenges
         new Halloween2016Challenge() {cost = 1000, part = PartType.corner_halloween_light},
         //5 - 1700 Challenges
         new Halloween2016Challenge() {cost = 1700, part = PartType.exhaust_halloween},
         //6 - 2700 Challenges
         new Halloween2016Challenge() {cost = 2700, part = PartType.wheel_halloween_back},
         //7 - 4200 Challenges
         new Halloween2016Challenge() {cost = 4200, part = PartType.wheel_halloween_front},
      };

      #endregion

      /// <summary>
      /// Static field initialisers run in textual order, so this list must stay below
      /// Halloween2016EventItem. Placed above it, the list would hold null.
      /// </summary>
      public static List<SpecialEventItem> SpecialEvents = new List<SpecialEventItem>
      {
         Halloween2016EventItem,
      };

      #region Price

      /// <summary>
      /// Returns a price or a negative code. The codes are -2 with no UserParts entry, -3 with no
      /// AllParts entry, -1 when the first price is -1, -4 when every price step is used and -5
      /// when the lookup throws. Otherwise it returns Prices[n], where n is
      /// GamePartData.GetCountOfPart. Example: with Prices {100, 250}, n = 1 gives 250 and n = 2
      /// gives -4.
      /// </summary>
      public static int GetPriceOfPart(PartType partType, bool isFirstPrice = false)
      {
         if (!GamePartData.UserParts.ContainsKey(partType))
         {
            Debug.LogError("RC CoreDataShop: Can't get price of part " + partType + ". UserParts have not this key.");

            return -2;
         }
         if (!AllParts.ContainsKey(partType))
         {
            Debug.LogError("RC CoreDataShop: Can't get price of part " + partType + ". AllPartsInfo have not this key.");

            return -3;
         }

         // Skips the -1 and count checks and returns the first step directly. This line is outside
         // the try, so an empty Prices list throws here.
         if (isFirstPrice)
         {
            return AllParts[partType].Prices[0];
         }

         // A -1 in the first slot marks the whole part as locked, whatever the count, and both
         // IsLocked methods treat it that way.
         if ((AllParts[partType].Prices.Count > 0) && (AllParts[partType].Prices[0] == -1))
            return -1;

         var countOfLockedTypePart = GamePartData.GetCountOfPart(partType);

         try
         {
            if (countOfLockedTypePart >= AllParts[partType].Prices.Count)
            {
               return -4;
            }

            return AllParts[partType].Prices[countOfLockedTypePart];
         }
         catch (Exception ex)
         {
            Debug.LogError(ex.Message + " of part " + partType);
         }

         return -5;
      }

      /// <summary>
      /// Counts the same way as GetMaxPurchaseEquipmentOfType, with three differences: prices come
      /// from GetPriceOfPart, free parts count (&gt;= 0), and there is no owned-id check because
      /// ownership is already reflected in the price codes.
      /// </summary>
      public static int GetMaxPurchasePartsOfType(CoreDataShop.PartCategory partCategory,
                                                PlaneGetEquipment.PlaneCategory planeShopCategory = PlaneGetEquipment.PlaneCategory.None)
      {
         List<CurrencyItem> currenciesItem = new List<CurrencyItem>();

         foreach (var pair in AllParts)
         {
            if (pair.Value.Category == partCategory)
            {
               // Negative codes stay negative after the discount: -4 - (int)(-1.0) = -3 and -1 - 0
               // = -1. Both still fail the >= 0 tests below.
               int partCost = GetPriceOfPart(pair.Key);
               CurrencyType partCurrencyType = GetCurrencyTypeOfPart(pair.Key);

               if (GameEventsData.SomeGameEventIsActive && partCurrencyType == CurrencyType.COINS)
               {
                  GameEvent ge = GameEventsData.ActiveGameEvent;
                  if ((ge.CurrentEventTarget == GameEvent.EventTarget.PlaneCategory) &&
                      (ge.CurrentEventType == GameEvent.EventType.Discount25) &&
                      (ge.HasCategory(planeShopCategory)))
                  {
                     partCost -= (int)(partCost * 0.25);
                  }
               }

               if (CoreData.ActiveSpecialEvents.Contains("Xmas2015"))
               {
                  if (partCost >= 0)
                  {
                     if ((pair.Value.CurType == CurrencyType.COINS) || (pair.Value.CurType == CurrencyType.TOKENS))
                     {
                        currenciesItem.Add(new CurrencyItem(partCost, partCurrencyType));
                     }
                  }
               }
               else
               {
                  if ((partCost >= 0) && (pair.Value.CurType == CurrencyType.COINS) &&
                      (AllParts[pair.Key].SubWin == SplashController.SplashNames.Null))
                  {
                     currenciesItem.Add(new CurrencyItem(partCost, partCurrencyType));
                  }
               }
            }
         }

         var max = 0;

         for (var i = 0; i < currenciesItem.Count; i++)
         {
            if (CurrencyManager.CanBuyItem(currenciesItem[i]))
            {
               max++;
            }
         }

         return max;
      }

      /// <summary>
      /// Every negative code from GetPriceOfPart blocks buying, and any non-negative price allows
      /// it.
      /// </summary>
      public static bool IsLockedBuyPart(PartType partType)
      {
         int price = GetPriceOfPart(partType);

         switch (price)
         {
            case -5:
               return true;
            case -4:
               return true;
            case -3:
               return true;
            case -2:
               return true;
            case -1:
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// Differs from IsLockedBuyPart only for -4: a part with every price step used stays visible.
      /// Missing data, the -1 marker and errors hide it.
      /// </summary>
      public static bool IsLockedShowPart(PartType partType)
      {
         int price = GetPriceOfPart(partType);

         switch (price)
         {
            case -5:
               return true;
            case -4:
               return false;
            case -3:
               return true;
            case -2:
               return true;
            case -1:
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// Divides as floats, then rounds to the nearest integer, with halves going to the even one.
      /// For example, 370 gives 3.7, so 4 * 100 = 400. 250 gives 2.5, so 2 * 100 = 200. Anything up
      /// to 50 gives 0.
      /// </summary>
      public static int GetBonusForSkulFrame(float distance)
      {
         return Mathf.RoundToInt(distance / BOX_SKUL_DISTANCE) * BOX_SKUL_BONUS;
      }
      #endregion

      #endregion

      #region SpecialEvents

      /// <summary>
      /// Returns the first event whose name matches exactly, using ordinal and case-sensitive
      /// comparison, or null when none matches.
      /// </summary>
      public static SpecialEventItem GetSpecialEventByName(string eventName)
      {
         foreach (var specialEvent in SpecialEvents)
         {
            if(specialEvent.EventName.Equals(eventName))
               return specialEvent;
         }

         return null;
      }

      #endregion

      #region Generatornvergy

      /// <summary>
      /// Mass of the part at its current level, taken from GetPartPropertyValue.
      /// </summary>
      public static float GetPartMass(PartType partType)
      {
         return GetPartPropertyValue(partType, PartPropertyInfo.PartPropertyInfoType.Mass);
      }

      /// <summary>
      /// The value grows linearly with level: StartValue + (level - 1) * UpgradeValue. Start 10,
      /// step 2 and level 3 give 14, and level 1 gives the start value. The loop has no break, so
      /// the last matching property wins. A missing part or property gives 0.
      /// </summary>
      public static float GetPartPropertyValue(PartType partType, PartPropertyInfo.PartPropertyInfoType propertyType)
      {
         if (!AllParts.ContainsKey(partType))
         {
            return 0;
         }

         float eff = 0;

         foreach (PartPropertyInfo info in AllParts[partType].AllPartsPropertiesInfo)
         {
            if (info.PartType == propertyType)
            {
               eff = info.StartValue + (GamePartData.GetPartLevel(partType) - 1)*info.UpgradeValue;
            }
         }

         return eff;
      }

      #endregion

      #region Trophies

      public enum TrophyIDs
      {
         Alien = 560,
         Bigfoot = 561,
         Dino = 559,
      }


      /// <summary>
      /// Implicit values from none = 0. These are the keys of AllTrophyTask and the entries
      /// searched in each TrophyData.TaskList.
      /// </summary>
      public enum TrophyTask
      {
         none,
         COMPLETE_MERCURY_PLANET,
         COMPLETE_5TASK_IN_SOMETIR,
         SET_SPEED_50_SOMEPLANET,
         SET_M_350_TITAN,
         COMPLETE_EARTH_ON_3_DEF_WHEEL,
         COMPLETE_TIER_5,
         COMPLETE_CHARON_WITHOUT_TURBINE,
         SET_M_600_TITAN,
         COMPLETE_CYBER_PLANET_NOT_BROKEN,
         COMPLETE_NEPTUNE_WITHOUT_WHEELS,
         COMPLETE_TIER_6,
         COMPLETE_MARS_WITH_1_ENERGY,
         MAKE_FLIP,
         COMPLETE_TIER_3,
         COMPLETE_EARTH_WITH_1400_MONEY,
         COMPLETE_TIER_1,
         COMPLETE_VENUS_WITH_4_ROLL,
         BUY_2_EXHAUST_UP_TO_MAX_LVL,
         COMPLETE_CYBER_WITHOUT_CHECKPOINT,
         COMPLETE_TIER_9,
      }

      public static Dictionary<int, TrophyData> AllTrophies = new Dictionary<int, TrophyData>();

      /// <summary>
      /// Returns the first trophy, in dictionary enumeration order, whose TaskList holds the task,
      /// or null if none does. If two trophies share a task, which one is returned depends on that
      /// order.
      /// </summary>
      public static TrophyData GetTrophyDataGyTask(TrophyTask trophyTaskId)
      {
         foreach (KeyValuePair<int, TrophyData> pair in AllTrophies)
         {
            if (pair.Value.TaskList.Contains(trophyTaskId))
            {
               return pair.Value;
            }
         }

         return null;
      }

      public static Dictionary<TrophyTask, BaseTrophyTask> AllTrophyTask = new Dictionary<TrophyTask, BaseTrophyTask>();


      #endregion

      #region API

      /// <summary>
      /// Falls back to COINS for unknown types, so callers cannot tell a missing part from a coin
      /// part.
      /// </summary>
      public static Currency.CurrencyType GetCurrencyTypeOfPart(PartType partType)
      {
         if (AllParts.ContainsKey(partType))
         {
            return AllParts[partType].CurType;
         }

         return CurrencyType.COINS;
      }

      #endregion
   }
}
