/*
 * Takes its visible count from a named special event's needed loot before the base picks objects
 * to hide.
 */
namespace RC
{
    public class ChristmasLootVisibilityManager : VisibilityManager
    {
        protected override void Awake()
        {
            VisibleCount = CoreDataShop.GetSpecialEventByName("Xmas2015").SpecialLootNeeded;
            base.Awake();
        }
    }
}
