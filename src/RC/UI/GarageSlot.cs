using System.Collections.Generic;
using RC.Currency;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// One garage slot that keeps a rover layout. The slot is bought once, at the price
    /// GarageController hands in, the first time a rover is saved to it; the bought state is the
    /// synced PlayerPrefs key "GarageSlotState{N}". Saving and loading both ask first in the
    /// garage's yes/no box, which names the price only when the save buys the slot. Loading
    /// replaces the rover in the builder and reloads the Game scene so the builder is rebuilt from it.
    /// </summary>
    public class GarageSlot : MonoBehaviour
    {
        [SerializeField]
        private int slotNumber = 1;
        [SerializeField]
        private SimpleBtn btnSave;
        [SerializeField]
        private SimpleBtn btnLoad;
        [SerializeField]
        private ShadowTextMesh priceTextMesh;

        private int price;

        private string stateKey { get { return "GarageSlotState" + slotNumber; } }

        private string roverKey { get { return "GarageSlotRover" + slotNumber; } }

        private bool isBought { get { return PlayerPrefs.GetInt(stateKey, 0) > 0; } }

        public void UpdateSlotPrice(int price)
        {
            this.price = price;
            updateView();
        }

        private void OnEnable()
        {
            btnSave.OnButtonClick += saveClick;
            btnLoad.OnButtonClick += loadClick;
            updateView();
        }

        private void OnDisable()
        {
            btnSave.OnButtonClick -= saveClick;
            btnLoad.OnButtonClick -= loadClick;
        }

        /// <summary>
        /// The price shows until the slot is bought; loading is offered once a rover is stored.
        /// </summary>
        private void updateView()
        {
            priceTextMesh.gameObject.SetActive(!isBought);
            priceTextMesh.setText(TextFormatter.FormatNumber(price) + TextPresets.COINS);
            btnLoad.gameObject.SetActive(isBought && PlayerPrefs.HasKey(roverKey));
        }

        private void saveClick(object sender)
        {
            ask(TextPresets.GARAGE_SLOT_SAVE_HEADER, isBought ? TextPresets.GARAGE_SLOT_SAVE_MESSAGE : TextPresets.GARAGE_SLOT_BUY_MESSAGE, save);
        }

        private void loadClick(object sender)
        {
            ask(TextPresets.GARAGE_SLOT_LOAD_HEADER, TextPresets.GARAGE_SLOT_LOAD_Message, load);
        }

        /// <summary>
        /// The three slots share the garage's box, so each question sets the box's answers anew.
        /// </summary>
        private void ask(string header, string message, System.Action onYes)
        {
            YesNoMessageBox box = GarageController.Instance.yesNoMessageBox;
            box.onYesButtonClick = onYes;
            box.onNoButtonClick = delegate { };
            box.ShowMessageBox(TextPresets.Get(message).Replace(TextPresets.NUM, TextFormatter.FormatNumber(price)),
                (int)YesNoMessageBox.ButtonType.YesNo,
                new Dictionary<YesNoMessageBox.ButtonType, string>(),
                TextPresets.Get(header));
        }

        private void save()
        {
            if (!isBought)
            {
                if (!CurrencyManager.CanBuy(price, CurrencyType.COINS))
                {
                    MessageBox.instance.showMessageBox(price);
                    return;
                }
                CurrencyManager.Buy(price, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.buy_garage_slot);
                PlayerPrefs.SetInt(stateKey, 1);
                Analytics.Instance.LogEventBuyGarageSlot();
                SyncManager.SendDataToSrv();
            }
            CoreDataSaver.SaveConstructionZone(roverKey);
            Analytics.Instance.LogEventUseGarage(false, true);
            updateView();
        }

        private void load()
        {
            CoreDataLoader.LoadConstructionZone(roverKey);
            CoreDataSaver.SaveConstructionZone();
            Analytics.Instance.LogEventUseGarage(true, false);
            SplashController.Instance.CloseSplash(SplashController.SplashNames.SplashGarage);
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, GameController.Instance);
        }
    }
}
