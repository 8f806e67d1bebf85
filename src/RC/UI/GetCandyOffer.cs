/*
 * Window offering two candy purchase packs. Button handlers are attached only while enabled, and
 * the prices are refreshed from PackPurchaseInfo on each enable. OpenSplash shows the window only
 * while the Halloween2016 event is active.
 */
using RC;
using RC.DataItem.Purchase;
using RC.SDK;
using RC.UI;


using UnityEngine;

namespace RC.UI {
    public class GetCandyOffer : BaseWindow {
        [SerializeField]
        private SimpleBtn add100Candy;
        [SerializeField]
        private SimpleBtn add1000Candy;

        protected override void Awake() {
            base.Awake();
            gameObject.SetActive(false);
        }

        protected override void OnEnable() {
            base.OnEnable();
            add100Candy.OnButtonClick += add100CandyAction;
            add1000Candy.OnButtonClick += add1000CandyAction;
            priceUpdate();
        }

        protected override void OnDisable() {
            base.OnDisable();
            add100Candy.OnButtonClick -= add100CandyAction;
            add1000Candy.OnButtonClick -= add1000CandyAction;
        }

        private void add100CandyAction(object sender) {
            // The 100-candy button maps to CANDY1, and the 1000-candy button maps to CANDY2.
            CoreDataShop.Purchases[CoreDataShop.PurchaseType.CANDY1].PurchaseAction();
        }

        private void add1000CandyAction(object sender) {
            CoreDataShop.Purchases[CoreDataShop.PurchaseType.CANDY2].PurchaseAction();
        }

        private void priceUpdate() {
            add100Candy.SetText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CANDY1));
            add1000Candy.SetText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CANDY2));
        }

        public override void OpenSplash() {
            // Refreshes event detection before the check. If the event is inactive, the call does
            // nothing.
            CoreData.FindSpecialEvent();
            if (CoreData.EventActive("Halloween2016")) {
                base.OpenSplash();
            }
        }
    }
}
