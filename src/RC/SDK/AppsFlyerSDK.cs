/*
 * Wraps AppsFlyerManager. Init hands it the serialized manager once, and the static SendEvent
 * overloads forward named events only after the manager reports it was initialised, so events sent
 * earlier are dropped.
 */
using UnityEngine;
namespace RC.SDK
{
		public class AppsFlyerSDK : BaseSDK
		{
				[HideInInspector]
				public const string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
				[HideInInspector]
				public const string AppID = "YOUR_APP_ID";
				
				[SerializeField]
				private AppsFlyerManager appsFlyerManager;
				
				#region BaseSDK

				public override void Init()
				{
						// Skips setup when this component or the manager was already set up; with
						// no manager assigned nothing is set, so a later call can still succeed.
						if (!WasInit && appsFlyerManager != null && !AppsFlyerManager.WasInit)
						{
								AppsFlyerManager.Init(appsFlyerManager);
								
								WasInit = true;
						}
				}
				
				#endregion
				
				public enum EventName
				{
						completed_runs_1,
						completed_runs_7,
						completed_runs_30,
						completed_mercury,
						completed_venus,
						completed_earth,
						completed_IAP,
						completed_daily_1,
						completed_daily_3,
						completed_daily_7
				}
				
				public static void SendEvent(EventName eventName, object eventData)
				{
						if (AppsFlyerManager.WasInit)
								AppsFlyerManager.Instance.SendEvent(eventName, eventData);
				}

				public static void SendEvent(EventName eventName, string currencyCode, string eventData)
				{
						if (AppsFlyerManager.WasInit)
								AppsFlyerManager.Instance.SendEvent(eventName, currencyCode, eventData);
				}
		}
}
