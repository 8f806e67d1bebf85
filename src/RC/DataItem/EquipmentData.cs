/*
 * A Unity ScriptableObject asset describing one equipment item: its id, name, style, pack type,
 * price and currency, localization codes, version, linked splash window, mass limit and viewed
 * flag. Each field is private and marked SerializeField so Unity saves it with the asset. Each is
 * exposed through a plain get/set property with no checks. Parts is the one public serialized
 * field and maps equipment element types to int values.
 */
using RC.Currency;
using System.Runtime.Serialization.Formatters.Binary;
using RC;
using UnityEngine;

namespace RC.DataItem
{
	/// <summary>
	/// Класс описывающий все ресурсы для деталей игровых машин.
	/// </summary>
	public class EquipmentData : ScriptableObject
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private string _name;
		[SerializeField]
		private string _style;
		[SerializeField]
		private CoreDataShop.EquipmentPackType _packType;
		[SerializeField]
		private int _price;
		[SerializeField]
		private CurrencyType _currencyType;
		[SerializeField]
		private int _inVersion;
		/// <summary>
		/// Defaults to SplashNames.Null for assets that never set a linked window.
		/// </summary>
		[SerializeField]
		private SplashController.SplashNames _subWin = SplashController.SplashNames.Null;
		[SerializeField]
		private float _massLimit;
		[SerializeField]
		private bool _isViewed;
		/// <summary>
		/// Both localization codes default to an empty string rather than null.
		/// </summary>
		[SerializeField]
		private string _localizationCodeName = string.Empty;
		[SerializeField]
		private string _localizationCodeAnnotation = string.Empty;
		/// <summary>
		/// Uses the concrete SerDictEquptypeInt type so the dictionary can be serialized with the
		/// asset.
		/// </summary>
		[SerializeField]
		public SerDictEquptypeInt Parts = new SerDictEquptypeInt ();

        public int ID 
		{
            get {  return _id; } 
            set { _id = value; }
        }

		public string Name
		{
			set { _name = value; }
			get { return _name; }
		}
		
		public string Style
		{
			set { _style = value; }
			get { return _style; }
		}
		
		public CoreDataShop.EquipmentPackType PackType 
		{
			set { _packType = value; }
			get { return _packType; }
		}
		
		public int Price
		{
			set { _price = value; }
			get { return _price; }
		}
		
		public CurrencyType CurType 
		{
			set { _currencyType = value; }
			get { return _currencyType; }
		}

		public string LocalizationCodeName
		{
			set {_localizationCodeName = value;}
			get {return _localizationCodeName;}
		}

		public string LocalizationCodeAnnotation
		{
			set {_localizationCodeAnnotation = value;}
			get {return _localizationCodeAnnotation;}
		}


		public int InVersion 
		{
			set { _inVersion = value; }
			get { return _inVersion; }
		}
		
		public SplashController.SplashNames SubWin
		{
			set{_subWin = value;}
			get{return _subWin;}
		}
		
		public float MassLimit
		{
			set { _massLimit = value; }
			get { return _massLimit; }
		}
		
		public bool IsViewed
		{
			set { _isViewed = value; }
			get { return _isViewed; }
		}
	}
}
