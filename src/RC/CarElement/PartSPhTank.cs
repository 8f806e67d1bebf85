/*
 * Adds a battery's capacity to the level's energy totals when the part is enabled and takes its
 * share back out when it is disabled, with WasCalculate keeping the two calls paired.
 */
using UnityEngine;


namespace RC.CarElement {
    public class PartSPhTank : PartSpecialPhysics {
        [SerializeField]
        private PartSPrTank partSPrTank;

        protected override void MakePartEnable () {
            base.MakePartEnable ();
            var capacity = partSPrTank.Properties.Capacity;
                CoreData.CurrentLevel.energyLimit += capacity;
                CoreData.CurrentLevel.energyRealLimit += capacity;
                CoreData.CurrentLevel.energy += capacity;
            // Marks this capacity as counted, so disabling subtracts it once.
            partSPrTank.WasCalculate = true;
        }


        protected override void MakePartDisable () {
            base.MakePartDisable ();
            if (CoreData.CurrentLevel != null && partSPrTank.WasCalculate) {
                var capacity = partSPrTank.Properties.Capacity;
                // Counts active parts of the four battery types; with none left, all energy is
                // cleared.
                var count = RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_base) + RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_accumulator) + RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_starterpack) + RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_carbon);
                if (count==0) {
                    CoreData.CurrentLevel.energy = 0;
                } else {
                    // Otherwise energy loses this tank's share of the real limit. For example,
                    // energy 60, real limit 200 and capacity 50 give 60 - 15 = 45; the real limit
                    // then becomes 150 and energy stays 45.
                    CoreData.CurrentLevel.energy -= CoreData.CurrentLevel.energy * (capacity / CoreData.CurrentLevel.energyRealLimit);
                }
                    
                // Only energyRealLimit is lowered here; energyLimit keeps the capacity added on
                // enable.
                CoreData.CurrentLevel.energyRealLimit -= capacity;
                CoreData.CurrentLevel.energy = Mathf.Min( CoreData.CurrentLevel.energy, CoreData.CurrentLevel.energyRealLimit );
                partSPrTank.WasCalculate = false;
            }
        }
    }
}
