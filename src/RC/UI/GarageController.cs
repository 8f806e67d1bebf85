/*
 * Shows the three garage slots with their static prices, pushed again each time the object is
 * enabled so that changed prices appear. It also creates a yes/no message box at start. Instance
 * finds the controller in the scene on first use and caches it.
 */
using TORDATOR;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
	public class GarageController : MonoBehaviour {
		public YesNoMessageBox yesNoMessageBox;

		static GarageController _instance;
		public static GarageController Instance {
			get {  
				if(_instance == null) {
					_instance = FindObjectOfType<GarageController>();
				}
				return _instance;
			}
		}

		public static int GarageSlot1Price = 1500;
		public static int GarageSlot2Price = 4000;
		public static int GarageSlot3Price = 10000;

		[SerializeField] GarageSlot slot1;
		[SerializeField] GarageSlot slot2;
		[SerializeField] GarageSlot slot3;

		private void OnEnable()
		{
			UpdateSlotPrices();
		}
	
		// Use this for initialization
		void Start ()
		{
			yesNoMessageBox = YesNoMessageBox.Instantiate(new Vector3(0f, 1f, -21f), null);
			yesNoMessageBox.transform.position = new Vector3(0f, 1f, -21f);
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		private void UpdateSlotPrices()
		{
			slot1.UpdateSlotPrice(GarageSlot1Price);
			slot2.UpdateSlotPrice(GarageSlot2Price);
			slot3.UpdateSlotPrice(GarageSlot3Price);
		}
	}
}
