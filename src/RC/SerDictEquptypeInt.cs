/*
 * Concrete dictionary from equipment element type to int, used for EquipmentData.Parts.
 */
using System;
using UnityEngine;


namespace RC
{
	[Serializable]
	public class SerDictEquptypeInt : SerializableDictionary<CoreDataShop.EquipmentElementType, int>
	{}
}
