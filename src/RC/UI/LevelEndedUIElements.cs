using RC.Currency;
using UnityEngine;
using System;

namespace RC.UI
{
		/// <summary>
		/// Holds references to the end-of-level widgets. Each game mode fills them in through
		/// SplashLevelEndedSetUI.
		/// </summary>
		[Serializable()]
		public class LevelEndedUIElements 
		{ 
				// New record
				[SerializeField]
				public tk2dSprite NewRecordSprite; // The "New Record!" label displayed if distance went is > record
				
				// Distance
				[SerializeField]
				public ShadowTextMesh DistanceMesh;
				
				// Coins
				[SerializeField]
				public Transform CoinsTr;
				[SerializeField]
				public ShadowTextMesh CoinsMesh;
				
				// Record
				[SerializeField]
				public Transform RecordMLabelTr;
				[SerializeField]
				public Transform RecordTimeTr;
				[SerializeField]
				public Transform RecordTr; // parent Transform for RecordMLabel&Time

				// Bonus/Reward
				[HideInInspector]
				public Transform SpecialObjTr;
				
				public void StandartConfigure(int distanceWent)
				{
						DistanceMesh.setText(TextFormatter.FormatNumber(distanceWent));
						
						// Text place change
						RecordMLabelTr.localPosition = new Vector3(DistanceMesh.getTextLenght() + 0.2f, RecordMLabelTr.localPosition.y, RecordMLabelTr.localPosition.z); 
				}
		}
}
