namespace RC.UI
{
    public class GarageCockpitSelectionController
    {
        // Cockpit equipment ids (keys of CoreDataShop.AllEquipComplect, also the cockpit sprite ids Hero sets).
        // The two Xmas cockpits have no id in the code and take the next ids after ShopItemId's.
        public static class CockpitID
        {
            public const int cockpit_base = 49;
            public const int cockpit_hitech = 181;
            public const int cockpit_black = 200;
            public const int cockpit_xmas_sleight = 735;
            public const int cockpit_xmas_red = 736;
            public const int cockpit_carbon = 242;
            public const int cockpit_startrerpack = 262;
            public const int cockpit_bigfoot = 556;
            public const int cockpit_halloween = CoreDataShop.EQUIP_HALLOWEEN_HERO_CABIN;
        }
    }
}
