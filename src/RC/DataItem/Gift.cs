/*
 * Holds a bundle of rewards (coins or tokens, levels, equipment and rover parts) and hands them to
 * the shop, level data and currency systems. GiveGift applies each non-empty part at most once per
 * Gift instance. GetGiftSpritesIDs lists the image IDs for the same rewards when the gift picture
 * is built.
 */
using System.Collections.Generic;
using RC.Currency;

namespace RC.DataItem
{
    public class Gift
    {
        /// <summary>
        /// Every field has a non-null default, so a constructor that sets only one kind of reward
        /// leaves the others empty, and GiveGift skips them.
        /// </summary>
        List<int> giftLevels = new List<int>();
        Dictionary<CoreDataShop.EquipmentPackType, int> giftEquipment = new Dictionary<CoreDataShop.EquipmentPackType, int>();
        List<CoreDataShop.PartType> giftParts = new List<CoreDataShop.PartType>();
        CurrencyItem giftMoney = new CurrencyItem(0, CurrencyType.COINS);
        /// <summary>
        /// Set only by GiveGift and kept in memory only; it is not saved.
        /// </summary>
        bool wasGiven = false;


        public Gift() { }
        /// <summary>
        /// Stores the given collections by reference, so later changes by the caller show up in the
        /// gift.
        /// </summary>
        public Gift(CurrencyItem giftMoney, List<int> giftLevels, Dictionary<CoreDataShop.EquipmentPackType, int> giftEquipment, List<CoreDataShop.PartType> giftParts)
        {
            this.giftMoney = giftMoney;
            this.giftLevels = giftLevels;
            this.giftEquipment = giftEquipment;
            this.giftParts = giftParts;
        }
        public Gift(CurrencyItem giftMoney)
        {
            this.giftMoney = giftMoney;
        }
        public Gift(List<int> giftLevels)
        {
            this.giftLevels = giftLevels;
        }
        public Gift(Dictionary<CoreDataShop.EquipmentPackType, int> giftEquipment)
        {
            this.giftEquipment = giftEquipment;
        }
        public Gift(List<CoreDataShop.PartType> giftParts)
        {
            this.giftParts = giftParts;
        }


        public bool GiftGiven { get { return wasGiven; } }
        public CurrencyItem GiftMoney { get { return giftMoney; } }
        public Dictionary<CoreDataShop.EquipmentPackType, int> GiftEquipment { get { return giftEquipment; } }
        public List<CoreDataShop.PartType> GiftParts { get { return giftParts; } }

        public void GiveGift()
        {
            // A second call returns at once, so rewards are never granted twice by the same
            // instance.
            if (wasGiven) return;

            if (giftEquipment.Count != 0)
            {
                foreach (KeyValuePair<CoreDataShop.EquipmentPackType, int> pair in giftEquipment)
                {
                    // Each value is first bought, then activated in its pack, so the ID is owned
                    // before it is made active.
                    CoreDataShop.PurchaseEquipment(pair.Value);
                    CoreDataShop.ActivateEquipmentPack(pair.Key, pair.Value);
                }
            }

            if (giftLevels.Count != 0)
            {
                foreach (int level in giftLevels)
                {
                    // Any existing level entry is replaced by new LevelData(level, true),
                    // discarding its previous cached values. The entry is then written through
                    // SaveLevelByID, which saves only levels present in AllLevel.
                    if (CoreData.AllLevel.ContainsKey(level))
                        CoreData.AllLevel[level] = new LevelData(level, true);
                    else
                        CoreData.AllLevel.Add(level, new LevelData(level, true));

                    CoreDataSaver.SaveLevelByID(level);
                    // Counted once per gifted level, e.g. a gift of three levels adds 3.
                    CoreData.MainData.SeqBuyLocation++;
                }
            }

            // A zero amount skips the currency call. Any non-zero amount is added with the
            // game_gift reason.
            if (giftMoney.Money != 0)
                CurrencyManager.AddMoney(giftMoney, CurrencyManager.REASON_OF_CHANGE.game_gift);

            if (giftParts.Count != 0)
                foreach (CoreDataShop.PartType part in giftParts)
                    RoverPart.GamePartData.AddNewPart(part);

            wasGiven = true;
        }

        /// <summary>
        /// Maps a currency type to its sprite ID. Only TOKENS has an entry, so coin gifts add no
        /// currency sprite.
        /// </summary>
        static Dictionary<CurrencyType, int> currencySprites = new Dictionary<CurrencyType, int>()
            {
                {CurrencyType.TOKENS, 108}
            };

        /// <summary>
        /// Получить список ID спрайтов бонусов из подарка. Используется в процессе генерации изображения.
        /// </summary>
        public List<int> GetGiftSpritesIDs()
        {
            List<int> giftSprites = new List<int>();

            // Order of IDs: equipment values, then part type values, then at most one currency
            // sprite. Gifted levels add no sprite.
            if (giftEquipment.Count != 0)
                foreach (KeyValuePair<CoreDataShop.EquipmentPackType, int> pair in giftEquipment)
                    giftSprites.Add(pair.Value);

            if (giftParts.Count != 0)
                foreach (CoreDataShop.PartType part in giftParts)
                    giftSprites.Add((int)part);

            if(giftMoney.Money != 0 && currencySprites.ContainsKey(giftMoney.CurrencyType))
                giftSprites.Add(currencySprites[giftMoney.CurrencyType]);

            return giftSprites;
        }
    }
}
