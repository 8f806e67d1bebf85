/*
 * Keeps a per-device integrity hash beside selected PlayerPrefs values. writeCheckData stores a
 * hash of the key name, the value and the device ID under a second key that is derived from the
 * same name. checkData recomputes that hash and compares it with the stored one. Both the hash and
 * the derived key name come from passing text through CryptUtils.CryptDecriptString with one fixed
 * key. Checking depends on a switch read from the ExtVer and GameName prefs, which checkData
 * rewrites on every call, so from the second check onward the switch reads as enabled.
 */
using System;
using RC.Crypt;
using UnityEngine;

namespace RC
{
	public class CoreDataProtection
	{
		/// <summary>
		/// Key given to CryptUtils.CryptDecriptString for both the hash input and the derived key
		/// name; changing it makes every stored check value stop matching.
		/// </summary>
		static readonly ulong DEFAULT_XOR_KEY = 0xDEADBDDF;
		/// <summary>
		/// Lower bound of the ExtVer range that counts as enabled; the upper bound 122000 is
		/// written inline here and in checkData.
		/// </summary>
		static readonly int MIN_EXT_VERSION = 120200;
		/// <summary>
		/// Value that checkIntegrityOfSave requires in the GameName pref; checkData writes it after
		/// each check.
		/// </summary>
		static readonly string PROTECTION_NAME = "RoverCraft";

		/// <summary>
		/// Returns the same result as checkData and also logs it, as an error when the check fails.
		/// </summary>
		public static bool CheckData(string prefsLineName, string data)
		{
			bool integrityStatus = checkData(prefsLineName, data);
			if (integrityStatus)
			{
				Debug.Log("CoreDataProtection.StartProtection status: " + integrityStatus);

			}
			else 
			{
				Debug.LogError("CoreDataProtection.StartProtection status: " + integrityStatus);
			}

			return integrityStatus;
		}

		public static void WriteCheckData(string prefsLineName, string data)
		{
			writeCheckData(prefsLineName, data);
		}

		/// <summary>
		/// Exposed so that Currency can keep an in-memory hash built with the same formula as the
		/// stored one.
		/// </summary>
		public static int CalculateHash(string prefsLineName, string data)
		{
			return calculateHash(prefsLineName, data);
		}

		static bool checkData(string prefsLineName, string data)
		{
			//prefs integrity for current player
			bool integrityStatus = false;
			// When the switch is off, the value is accepted unchecked, so a first run with no
			// ExtVer and no GameName passes.
			if (checkExternalProtectionEnable())
			{
				integrityStatus = checkIntegrityOfSave(prefsLineName, data);
				if (!integrityStatus)
				{
					Debug.Log("CoreDataProtection.startProtection start ClearSyncData");
				}
			}
			else
			{
				Debug.Log("CoreDataProtection.startProtection protection disable in current version");
				integrityStatus = true;
			}
			// Written after the check on every path, so the next call finds ExtVer 122000 inside
			// the range and GameName set, and runs the real check.
			PlayerPrefs.SetInt("ExtVer", 122000);
			PlayerPrefs.SetString("GameName", PROTECTION_NAME);
			return integrityStatus;
		}

		/// <summary>
		/// Must follow every write of the value itself, because checkIntegrityOfSave hashes
		/// whatever data the caller passes and compares it with this stored hash.
		/// </summary>
		static void writeCheckData(string prefsLineName, string data)
		{
			Debug.Log("CoreDataProtection.writeCheckData");
			int hash = calculateHash(prefsLineName, data);
			
			string prefsName = generatePrefsName(prefsLineName);
			PlayerPrefs.SetInt(prefsName, hash);
		}

		static bool checkExternalProtectionEnable()
		{
			//флаг внешн защиты
			int extVer = PlayerPrefs.GetInt("ExtVer", 0);
			string gameName = PlayerPrefs.GetString("GameName", string.Empty);
			
			// Disabled only when ExtVer is outside MIN_EXT_VERSION..122000 and GameName is also
			// empty. Example: ExtVer 0 with no GameName gives false, but ExtVer 0 with any
			// GameName gives true.
			if (extVer < MIN_EXT_VERSION || extVer > 122000)
			{
				if (gameName.Equals(string.Empty))
				{
					Debug.Log("CoreDataProtection.checkExternalProtectionEnable disable (" + MIN_EXT_VERSION + " <= " + extVer + " <= " + 122000 + ")");
					return false;
				}
			}
			Debug.Log("CoreDataProtection.checkExternalProtectionEnable enable (" + MIN_EXT_VERSION + " <= " + extVer + " <= " + 122000 + ")");
			return true;
		}

		static bool checkIntegrityOfSave(string prefsLineName, string data)
		{
			string gameName = PlayerPrefs.GetString("GameName", string.Empty);
			// Being enabled through ExtVer alone is not enough here: GameName must equal
			// PROTECTION_NAME or the check fails.
			if (!gameName.Equals(PROTECTION_NAME))
			{
				Debug.LogError("CoreDataProtection.checkIntegrityOfSave: ProtectionEnable is empty");
				return false;
			}

			string prefsName = generatePrefsName(prefsLineName);

			//не существует оригинальной пары prefs name и prefs name + DeviceID
			if (!PlayerPrefs.HasKey(prefsLineName))
			{
				PlayerPrefs.DeleteKey(prefsName);
				return true;
			}
			// A value without its hash key fails the check; the HasKey(prefsLineName) half is
			// always true here because of the return above.
			if (!PlayerPrefs.HasKey(prefsName) && PlayerPrefs.HasKey(prefsLineName))
			{
				Debug.LogError("CoreDataProtection.checkIntegrityOfSave: PlayerPrefs not valid key: "
				               + prefsName + " by prefs line: "
				               + prefsLineName);
				return false;
			}


			// Example: if the hash was written for "Currency_COINS" with value "500" and the
			// stored value is now "600", the recomputed hash differs and the check fails.
			int hash = calculateHash(prefsLineName, data);
			int result = PlayerPrefs.GetInt(prefsName, 0);

			if (hash != result)
			{
				Debug.LogError("CoreDataProtection.checkIntegrityOfSave: realtimeHash: " + result + " not equals cryptHash: " + hash);
				return false;
			}

			return true;
		}

		static int calculateHash(string prefsLineName, string data)
		{
			// Name, value and device ID are joined with no separator; the same inputs on the same
			// device give the same int within a run.
			string dataString = prefsLineName + data + CoreDataSync.service_DeviceID;
			
			string currentSignature = CryptUtils.CryptDecriptString(dataString, DEFAULT_XOR_KEY);
			int hash = currentSignature.GetHashCode();
			
			return hash;
		}

		static string generatePrefsName(string prefsLineName)
		{
			// Includes the device ID, so a different ID yields a different key name and the
			// HasKey(prefsName) check fails.
			string deviceIDLine = prefsLineName + CoreDataSync.service_DeviceID;
			string prefsName = CryptUtils.CryptDecriptString(deviceIDLine, DEFAULT_XOR_KEY);
			return prefsName;
		}
	}
}
