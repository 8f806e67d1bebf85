/*
 * Holds the roulette table of 16 sectors as shared static state: one value, one probability and
 * one sector-type object per slot. The types are registered by name during static initialization,
 * and InitSectors assigns them to slots from the names of the wheel's child objects.
 * FindeNewSector draws a slot by cumulative weight, and the chosen index and type are stored in
 * PlayerPrefs. TryLoad restores them, and ClearPlayerPrefsOfSector deletes them.
 */
using System;
using System.Collections.Generic;
using TORDATOR;
using UnityEngine;

namespace RC.MiniGame
{
	public static class Sectors
	{
		public static List<string> AllNamesOfTypes;

		public static float[] SectorProbabilities = new float[NUMBER_OF_SECTORS].FillArray(1f / NUMBER_OF_SECTORS);
		public static float[] SectorDistribution = new float[NUMBER_OF_SECTORS];
		
		/// <summary>
		/// Prize amounts indexed by slot 0 to 15; LoadConfigParam overwrites them.
		/// </summary>
		public static int[] SectorValues = {
			10000, 100, 200, 0, 500, 100, 0, 500, 100,
			3000, 0, 600, 100, 0, 1000, 500
		};

		public static RouletteSector[] SectorTypes = new RouletteSector[NUMBER_OF_SECTORS];

		/// <summary>
		/// Must be declared before the add calls below, because static initializers run in textual
		/// order; the list of names is created lazily inside add for the same reason.
		/// </summary>
		public static readonly Dictionary<string, RouletteSector> StringToSectorType = new Dictionary<string, RouletteSector>();

		public const int NUMBER_OF_SECTORS = 16;

		/// <summary>
		/// One instance per type is shared by every slot of that type.
		/// </summary>
		public static readonly RouletteSector None = add(new RouletteSector());
		public static readonly RouletteSector Attempts = add(new SectorAttempts());
		public static readonly RouletteSector Coins = add(new SectorCoins());
		public static readonly RouletteSector Jackpot = add(new SectorJackpot());
		public static readonly RouletteSector NewPart = add(new SectorNewPart());
		public static readonly RouletteSector UpgradePart = add(new SectorUpgradePart());
		public static readonly RouletteSector Clothes = add(new SectorClothes());

		private static int currentSectorIndexCache = 0;
		public static int CurrentSectorIndex
		{
			get
			{
				return currentSectorIndexCache;
			}

			set
			{
				// Also caches the slot's type, so CurrentSectorType always follows the index.
				currentSectorIndexCache = Mathf.Clamp(value, 0, 15);
				currentSectorTypeCache = SectorTypes[currentSectorIndexCache];
			}
		}

		public static int CurrentSectorValue
		{
			get
			{
				return SectorValues[currentSectorIndexCache];
			}
		}

		private static RouletteSector currentSectorTypeCache;
		public static RouletteSector CurrentSectorType
		{
			get
			{
				return currentSectorTypeCache;
			}
		}

		public static float CurrentSectorAngle
		{
			get
			{
				// Each slot spans 22.5 degrees; index 4 gives 90.
				return 360f * CurrentSectorIndex / NUMBER_OF_SECTORS;
			}
		}

		/// <summary>
		/// A property read with side effects: it restores the index, then replaces the cached type
		/// with the saved type name, falling back to None, and calls Load on it.
		/// </summary>
		public static bool TryLoad
		{
			get
			{
				if (PlayerPrefs.HasKey("RouletteCurrentSectorIndex")) {
					CurrentSectorIndex = PlayerPrefs.GetInt("RouletteCurrentSectorIndex", CurrentSectorIndex);
					string typeName = PlayerPrefs.GetString("RouletteCurrentSectorType", None.Name);
					currentSectorTypeCache = StringToSectorType[typeName];
					currentSectorTypeCache.Load(CurrentSectorIndex);
					return true;
				}
				return false;
			}
		}
		
		/// <summary>
		/// number is 1-based, so number 1 writes slot 0.
		/// </summary>
		public static void LoadConfigParam (int number, int value, float probability) {
			SectorValues[number - 1] = value;
			SectorProbabilities[number - 1] = probability;
		}

		public static void ClearPlayerPrefsOfSector()
		{
			PlayerPrefs.DeleteKey("RouletteCurrentSectorType");
			PlayerPrefs.DeleteKey("RouletteCurrentSectorIndex");
		}

		public static void InitSectors(RouletteResult splash, Transform containerOfSectors)
		{
			for (int childIndex = 0; childIndex < containerOfSectors.childCount; childIndex++)
			{
				Transform sectorView = containerOfSectors.GetChild(childIndex);

				// For example, "Sector_5_Coins" gives number 5, which becomes slot 4, of type
				// Coins.
				string[] sectorName = sectorView.name.Split('_');
			
				int index = -1;
				if (sectorName.Length < 3 || !TryParseIndex(sectorName[1], out index) || !StringToSectorType.ContainsKey(sectorName[2]))
				{
					Debug.LogError(
						String.Format(
							"Name of GameObject \"{0}\" is incorrect. It must be \"Prefix_Number_Type\"\nWhere \"Prefix\" is just any string,\n\"Number\" is the sector number [1-{1}],\n\"Type\" is one of [\"{2}\"]",
							sectorView.name,
							NUMBER_OF_SECTORS,
							string.Join("\", \"", AllNamesOfTypes.ToArray())
						)
					);

					// TryParseIndex returns -1 on failure, so a valid number with an unknown type
					// still resets that slot to None.
					if (index >= 0)
					{
						SectorTypes[index-1] = None;
					}
				}
				else
				{
					index--;
					
					RouletteSector sectorType = SectorTypes[index];
					if (sectorType == null || !sectorType.Name.Equals(sectorName[2]))
					{
						sectorType = StringToSectorType[sectorName[2]];
						SectorTypes[index] = sectorType;
					}
				
					// Splash is set on the shared type instance, so all slots of one type get the
					// same result view.
					sectorType.Splash = splash;
					sectorType.UpdateViewOfSector(index, sectorView);
				
				}
			}
		}

		public static void FindeNewSector()
		{
			// Builds running totals; weights 0.1, 0.3 and 0.6 give 0.1, 0.4 and 1.0, and a draw of
			// 0.5 selects slot 2.
			float accumulatedProbability = 0;
			for (int i = 0; i < SectorTypes.Length; i++)
			{
				RouletteSector type = SectorTypes[i];
				accumulatedProbability += type.BuildDistribution(i);
				SectorDistribution[i] = accumulatedProbability;
			}

			int sectorNumber = 0;
			float val = UnityEngine.Random.Range(0f, 1f) * accumulatedProbability;

			for (; sectorNumber < SectorDistribution.Length; sectorNumber++)
			{
				if (SectorDistribution[sectorNumber] > val)
				{
					CurrentSectorIndex = sectorNumber;
					CurrentSectorType.Generate(CurrentSectorIndex);
					return;
				}
			}

			// Covers a draw equal to the total, which no running total exceeds.
			CurrentSectorIndex = SectorDistribution.Length - 1;
			CurrentSectorType.Generate(CurrentSectorIndex);
		}

		
		
		/// <summary>
		/// Accepts 1 to NUMBER_OF_SECTORS and returns the 1-based value, or -1 on failure.
		/// </summary>
		public static bool TryParseIndex(string text, out int index)
		{
			int result = -1;
			if (int.TryParse(text, out result))
			{
				if (result >= 1 && result <= NUMBER_OF_SECTORS)
				{
					index = result;
					return true;
				}
			}
			index = -1;
			return false;
		}
		
		
		private static RouletteSector add(RouletteSector sampleSector)
		{
			if (AllNamesOfTypes == null)
			{
				AllNamesOfTypes = new List<string>();
			}
			StringToSectorType.Add(sampleSector.Name, sampleSector);
			AllNamesOfTypes.Add(sampleSector.Name);
			return sampleSector;
		}
	}
}
