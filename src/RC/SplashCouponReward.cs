/*
 * Shows a popup naming the reward a redeemed coupon gave. SetContent reads the coupon's data as a
 * string-keyed dictionary and keeps only keys that name a Coupon.CouponReward value. It parses
 * each kept value and fills the matching panel, and turnOnContainer keeps at most one of the five
 * panels visible. Headings and button text come from TextPresets on each enable. The close handler
 * is attached on enable and removed on disable, so repeated openings do not stack handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.DataItem;

namespace RC
{
	public class SplashCouponReward : SplashBase
	{
		/// <summary>
		/// None hides every panel; each other member selects exactly one panel.
		/// </summary>
		private enum ContainerType
		{
			None,
			Spins,
			Coins,
			Part,
			Pack,
			Equip
		}

		[SerializeField] private ShadowTextMesh headLabelMesh;
		[SerializeField] private tk2dTextMesh annotationMesh;
		[SerializeField] private UI.SimpleBtn btnClose;

		[SerializeField] private GameObject spinsContainer;
		[SerializeField] private GameObject coinsContainer;
		[SerializeField] private GameObject partContainer;
		[SerializeField] private GameObject packContainer;
		[SerializeField] private GameObject equipContainer;

		[SerializeField] private ShadowTextMesh spinsCount;
		[SerializeField] private ShadowTextMesh spinsText;

		[SerializeField] private tk2dSprite partIcon;
		[SerializeField] private ShadowTextMesh partName;

		[SerializeField] private ShadowTextMesh coinsCount;

		[SerializeField] private tk2dSprite packIcon;
		[SerializeField] private ShadowTextMesh packName;

		[SerializeField] private tk2dSprite equipIcon;
		[SerializeField] private ShadowTextMesh equipName;

		protected override void Awake ()
		{
			base.Awake();
			// Deactivates the popup right after base setup, so it stays hidden until shown.
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{			
			btnClose.OnButtonClick += btnCloseClick;

			headLabelMesh.setText(TextPresets.Get(TextPresets.You_received));
			annotationMesh.text = TextPresets.Get(TextPresets.You_can_share_the_coupon);
			btnClose.SetText(TextPresets.Get(TextPresets.OK));
		}

		protected override void OnDisable()
		{
			btnClose.OnButtonClick -= btnCloseClick;
		}
		
		public void SetContent(Coupon coupon)
		{
			var data = coupon.CouponData;
			if (data == null)
			{
				Debug.LogError("Coupon data not loaded, but you try get it!");
				return;
			}
			// Hides all panels first, so an empty dictionary or one with no usable entry leaves
			// nothing shown.
			turnOnContainer(ContainerType.None);

			var couponData = (Dictionary<string, object>)data;

			// Each usable entry calls turnOnContainer again, which hides the other panels. When
			// several reward keys are present, only the last one visited stays visible, while the
			// text meshes of earlier ones keep the values they were given.
			foreach (var t in couponData)
			{				
				// Enum.IsDefined with a string is case-sensitive, so a key must match a reward
				// member name exactly or the entry is skipped.
				if (System.Enum.IsDefined(typeof(Coupon.CouponReward), t.Key))
				{
					var key = (Coupon.CouponReward)System.Enum.Parse(typeof(Coupon.CouponReward), t.Key);

					switch (key)
					{
						case Coupon.CouponReward.coins:
							var coins = 0;
							// The value is parsed from its string form, so a boxed number 500 and
							// the text "500" both give 500 coins. Anything non-numeric leaves the
							// coins panel hidden.
							if (int.TryParse(t.Value.ToString(), out coins))
							{
								turnOnContainer(ContainerType.Coins);
								coinsCount.setText(TextFormatter.FormatCoins(coins));
							}
							break;
						case Coupon.CouponReward.part:
							var partNumber = 0;
							var partType = CoreDataShop.PartType.None;
							// A number that is not a defined PartType leaves partType at None,
							// which the next check rejects. The icon and name are therefore set
							// only for a known part.
							if (int.TryParse(t.Value.ToString(), out partNumber) && System.Enum.IsDefined(typeof(CoreDataShop.PartType), partNumber))
							{
								partType = (CoreDataShop.PartType)partNumber;
							}
							if (partType != CoreDataShop.PartType.None)
							{
								turnOnContainer(ContainerType.Part);
								// The sprite id is the numeric value of the part type.
								partIcon.SetSprite((int)partType);
								partName.setText(TextPresets.Get(CoreDataShop.AllParts[partType].LocalizationCodeName));
							}			
							break;
						case Coupon.CouponReward.spin:
								var spin = 0;
								if (int.TryParse(t.Value.ToString(), out spin))
								{
									turnOnContainer(ContainerType.Spins);
									//проверяем - идет ли спец. игровое событие (рулетка) и как-то преобразуем рулетку!
									if (GameEventsData.SomeGameEventIsActive)
									{
										var gameEvent = GameEventsData.ActiveGameEvent;
										if (gameEvent.CurrentEventTarget == GameEvent.EventTarget.Roulette && gameEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
										{
											// While the active event doubles roulette counts, the
											// shown number is doubled; for example, a coupon of 3
											// spins displays 6. Only the displayed text is
											// affected here.
											spin = spin * 2;
										}
										
									}
									spinsCount.setText(TextFormatter.FormatNumber(spin));
									spinsText.setText(TextPresets.Get(TextPresets.Spins));
								}

							break;
						case Coupon.CouponReward.partPack:
							var packName = t.Value.ToString();
							// Only these two pack names are recognized; any other value leaves the
							// pack panel hidden.
							switch (packName)
							{
								case "StarterPack":
									turnOnContainer(ContainerType.Pack);
									packIcon.SetSprite("coupon_starterpack");
									this.packName.setText(TextPresets.Get(TextPresets.Starter_pack));
									break;
								case "CarbonPack":
									turnOnContainer(ContainerType.Pack);
									packIcon.SetSprite("coupon_carbonpack");
									this.packName.setText(TextPresets.Get(TextPresets.Carbon_pack));
									break;
								default:
									break;
							}

							break;
						case Coupon.CouponReward.equipment:
							var eqType = 0;
							if (int.TryParse(t.Value.ToString(), out eqType))
							{
								turnOnContainer(ContainerType.Equip);
								// The parsed number serves both as the sprite id and as the key
								// into AllEquipComplect.
								equipIcon.SetSprite(eqType);
								equipName.setText(TextPresets.Get(CoreDataShop.AllEquipComplect[eqType].LocalizationCodeName));
							}
							break;
						default:
							break;
					}
				}
			}
		}

		void btnCloseClick(object sender)
		{
			CloseSplash();
		}

		/// <summary>
		/// Clears all five panels before enabling the requested one. None matches no case, so every
		/// panel stays hidden.
		/// </summary>
		void turnOnContainer(ContainerType container)
		{
			spinsContainer.gameObject.SetActive(false);
			coinsContainer.gameObject.SetActive(false);
			partContainer.gameObject.SetActive(false);
			packContainer.gameObject.SetActive(false);
			equipContainer.gameObject.SetActive(false);
			switch (container)
			{
				case ContainerType.Coins:
					coinsContainer.gameObject.SetActive(true);
					break;
				case ContainerType.Pack:
					packContainer.gameObject.SetActive(true);
					break;
				case ContainerType.Part:
					partContainer.gameObject.SetActive(true);
					break;
				case ContainerType.Spins:
					spinsContainer.gameObject.SetActive(true);
					break;
				case ContainerType.Equip:
					equipContainer.gameObject.SetActive(true);
					break;
			}
		}

		//конвертирует JSon строку в Dictionary
		Dictionary<string, object> convertJSonToDict(string json)
		{
			Debug.Log("convertJSonToDict json: " + json);
			
			// A string of length 0 or 1 returns an empty dictionary without parsing. Otherwise the
			// MiniJSON result is cast to a dictionary, so the JSON top level is expected to be an
			// object.
			if (json.Length <= 1) return new Dictionary<string, object>();

			var res = MiniJSON.Json.Deserialize(json);

			return (Dictionary<string, object>)res;
		}
	}
}
