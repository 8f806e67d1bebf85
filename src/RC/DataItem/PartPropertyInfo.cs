/*
 * Describes one numeric part property as a start value plus a per-level increment, read from text
 * of the form start+upgrade. SetPropertyInfo merges one parsed entry into a list keyed by
 * PartType, replacing any entry of the same type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC.DataItem
{
	[Serializable]
	public class PartPropertyInfo
	{
		public enum PartPropertyInfoType
		{
			Durability = 204,
			Mass = 19,
			Consumption = 203,
			Capacity = 215,
			Power = 202,
		}

		public PartPropertyInfoType PartType;
		public float StartValue;
		public float UpgradeValue;

		public PartPropertyInfo(PartPropertyInfoType partType, float startValue, float upgradeValue)
		{
			PartType = partType;
			StartValue = startValue;
			UpgradeValue = upgradeValue;
		}

		public float GetValueWithLevel (int level)
		{
			// Linear growth: start 10 with upgrade 2.5 at level 3 gives 17.5; level 0 gives the
			// start value.
			return StartValue + level * UpgradeValue;
		}
		/// <summary>
		/// ПАРСИНГ ИНФОРМАЦИИ О СВОЙСТВЕ ДЕТАЛИ ПО СТРОКЕ
		/// </summary>
		/// <param name="partType">ТИП ДЕТАЛИ</param>
		/// <param name="propertyInfo">ФОРМАТ СТРОКИ: StarVal (+) UpgradeVal (не обязательно)</param>
		public static PartPropertyInfo ParseFromString(PartPropertyInfoType partType, string propertyInfo)
		{
			if (string.IsNullOrEmpty(propertyInfo))
			{
				// SetPropertyInfo treats this null as no change.
				return null;
			}

			float startValue = 0;
			float upgradeValue = 0;
			string[] valuesArray = propertyInfo.Split('+');
			// TryParse uses the current culture and leaves 0 on failure. So "12+1.5" gives 12 and
			// 1.5, "12" gives an upgrade of 0, text that fails to parse gives 0, and parts after a
			// second '+' are ignored.
			float.TryParse(valuesArray[0], out startValue);
			if (valuesArray.Length > 1)
			{
				float.TryParse(valuesArray[1], out upgradeValue);
			}

			return new PartPropertyInfo(partType, startValue, upgradeValue);
		}

		public static List<PartPropertyInfo> SetPropertyInfo(List<PartPropertyInfo> properties, PartPropertyInfo info)
		{
			if (info == null)
			{
				return properties;
			}
			List<PartPropertyInfo> resultProps = new List<PartPropertyInfo>();
			bool isInfoEixts = false;
			// Every entry with the same PartType is replaced in place, keeping the list's order;
			// if none matches, the new entry is appended. A new list is returned, except for null
			// info, where the input list itself comes back.
			for (int i = 0; i < properties.Count; i++)
			{
				if (info.PartType == properties[i].PartType)
				{
					isInfoEixts = true;
					resultProps.Add(info);
				}
				else
				{
					resultProps.Add(properties[i]);
				}
			}
			if (!isInfoEixts)
			{
				resultProps.Add(info);
			}
			return resultProps;
		}
	}
}
