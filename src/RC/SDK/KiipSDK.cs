/*
 * Wraps KiipManager for rewarded moments identified by the string constants below. Init sets up
 * the manager once from the serialized reference. SaveMoment forwards a moment and its window id,
 * except in the GumblerGame mode or before the manager is initialised.
 */
using System;
using UnityEngine;
namespace RC.SDK
{
		public class KiipSDK : BaseSDK
		{
				#region Const & readonly
				/// <summary>
				/// Each id string equals its field name; GameModeChallenges, for one, passes
				/// daily_challenge_complete to SaveMoment.
				/// </summary>
				public static readonly string daily_challenge_complete = "daily_challenge_complete";
				public static readonly string level_complete = "level_complete";
				public static readonly string part_upgrade = "part_upgrade";
				public static readonly string part_purchase = "part_purchase";
				public static readonly string cloth_purchase = "cloth_purchase";
				public static readonly string race_complete = "race_complete";
				public static readonly string roulette_roll_100 = "roulette_roll_100";
				public static readonly string coins_purchase = "coins_purchase";
				public static readonly string roverpack_purchase = "roverpack_purchase";
				#endregion // Const & readonly
				
				[SerializeField]
				private KiipManager kiipManager;
				
				#region BaseSDK

				public override void Init()
				{
						// Skips setup if this component or the manager was already initialised;
						// with no manager assigned, a later call can still succeed.
						if (!WasInit && kiipManager != null && !KiipManager.WasInit)
						{
								KiipManager.Init(kiipManager);
								
								WasInit = true;
						}
				}
				#endregion
				
				public static void SaveMoment(String momentID, String window_id)
				{
						// The GumblerGame check comes before the initialisation check, so moments
						// there are always dropped, with a log line.
						if (CoreData.gameMode == CoreData.GameModes.GumblerGame)
						{
								Debug.Log("KiipSDK.SaveMoment GameMode Gumbler - return");
								return;
						}
						
						if (KiipManager.WasInit)
						{
								KiipManager.Instance.SaveMoment(momentID, window_id);
						}
				}
		}
}
