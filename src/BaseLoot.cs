/*
 * Handles a collectible pickup in a 2D level. Start picks a reaction delegate from the loot type
 * and the current game mode. OnTriggerEnter2D runs that reaction once, fades the icon and glow,
 * floats the object upward, then deactivates it. Reactions write coins, energy, candy or
 * special-event progress into CoreData.CurrentLevel, and some show a count on a text mesh.
 * Collected loots go into a shared static list, which ActivateLootsOfType uses to restore pickups
 * of one type to their start state.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using RC;
using RC.DataItem;

public abstract class BaseLoot : MonoBehaviour {
	
	/// <summary>
	/// Each value doubles as the icon's sprite id, because updateType passes (int)lootTypeCash
	/// straight to SetSprite.
	/// </summary>
	public enum LootType {
		Money00 = 67,
		Money01 = 176,
		Money03 = 177,
		Money05 = 5,
		Battary = 69,
		DropBox = 68,

		Pumpkin = 89,
		Token = 108,
		HalloweenBox1 = 323,
		HalloweenBox2 = 322,
		Candy = 598,
	}

	private const float lootAnimationTime = 0.85f;
	private const float ozDefPosition = 1.0f;

	/// <summary>
	/// Multiplier on coin rewards for drop boxes and money loots; the product is truncated to int,
	/// so 1.5 times 5 gives 7.
	/// </summary>
	[UnityEngine.HideInInspector]
	public static float CoeffCoins = 1;

	[SerializeField]
	protected LootType lootTypeCash;
	[SerializeField]
	protected tk2dSprite icon;
	[SerializeField]
	protected tk2dSprite glow;
	[SerializeField]
	protected tk2dTextMesh coinsCoutMesh;

	public System.Action LootWasActivated = ()=>{ };

	/// <summary>
	/// Shared by every loot: the Start of each loot clears it, and OnTriggerEnter2D appends each
	/// loot it collects.
	/// </summary>
	public static List<BaseLoot> allCollectedLootsList = new List<BaseLoot>();

	/// <summary>
	/// Set on the first collection so later trigger hits do nothing; only ActivateLootsOfType
	/// clears it again.
	/// </summary>
	private bool isEmpty = false;
	/// <summary>
	/// Start-state snapshot taken in Start and written back by ActivateLootsOfType.
	/// </summary>
	private Vector3 startPos;
	private Color iconStartColor;
	private Color glowStartColor;
	//##############################################
	public LootType lootType {
		get{ return lootTypeCash ;}
		set{ 
			lootTypeCash = value;
			// updateType dereferences icon, so the sprite is refreshed only once the icon
			// reference is assigned.
			if (icon != null) updateType ();
		}
	}
	private Transform lootTransformCash;
	protected Transform lootTransform{
		get{ 
			if(lootTransformCash == null){
				lootTransformCash = gameObject.transform;
			}
			return lootTransformCash;
		}
		set{ 
			lootTransformCash = value;
		}
	}
	private Transform glowTransformDefault;
	private Transform glowTransformCash;
	protected Transform glowTransform{
		get{ 
			if(glowTransformCash == null){
				glowTransformCash = this.glow.transform;
			}
			return glowTransformCash;
		}
		set{ 
			glowTransformCash = value;
		}
	}
	//##############################################

	protected void updateType(){
		// Sprite ids and LootType values share one numbering, so a differing id means the sprite
		// has to be swapped.
		if (lootTypeCash != (LootType)icon.spriteId) {
			icon.SetSprite ((int)lootTypeCash);
		}
	}

	protected void setDefaultOzPosition(){
		// Forces the local z to 1.0 while keeping x and y.
		if (lootTransform.localPosition.z != ozDefPosition) {
			lootTransform.localPosition = new Vector3 (lootTransform.localPosition.x, lootTransform.localPosition.y, ozDefPosition);
		}
	}

	protected virtual void destroyObject(){
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Reaction run on collection. It stays a no-op for types Start does not handle, such as
	/// Money00 or the Halloween boxes, and for Pumpkin or Token outside special-event mode.
	/// </summary>
	System.Action gotLoot = ()=>{};

	protected virtual void Start(){
		// Runs for every loot instance, so the shared collected list is emptied whenever any loot
		// starts.
		allCollectedLootsList.Clear ();

		startPos = lootTransform.position;
		iconStartColor = icon.color;
		glowStartColor = glow.color;
		coinsCoutMesh.gameObject.SetActive (false);
		switch (lootTypeCash) {
		case LootType.Battary:
			gotLoot = new System.Action (battaryReaction);
			break;
		case LootType.DropBox:
			gotLoot = new System.Action (dropBoxReaction);
			break;
		case LootType.Money01:
			gotLoot = new System.Action (addCoinsForMoneyLoot);
			break;
		case LootType.Money03:
			gotLoot = new System.Action (addCoinsForMoneyLoot);
			break;
		case LootType.Money05:
			gotLoot = new System.Action (addCoinsForMoneyLoot);
			break;
		// In special-event mode, a pumpkin already recorded at this position is hidden; otherwise
		// it gets the pumpkin reaction.
		case LootType.Pumpkin://halloween 2016
			if (CoreData.gameMode.Id == CoreData.GameModeId.SpecialEvent) {
				if (CoreData.CurrentLevel.SpecialEvent.LootWasFounded (lootTransform.position)) {
					gameObject.SetActive (false);
				} else {
					gotLoot = new System.Action (pumpkinReaction);
				}
			}
			break;
		case LootType.Token://halloween 2016 quest
			if (CoreData.gameMode.Id == CoreData.GameModeId.SpecialEvent) {
				if (CoreData.CurrentLevel.SpecialEvent.LootWasFounded (lootTransform.position)) {
					gameObject.SetActive (false);
				} else {
					gotLoot = new System.Action (tokenReaction);
				}
			}
			break;
		case LootType.Candy:
			// On levels without candy access, the candy is hidden entirely.
			bool levelHasCandyOnAccess = RC.CoreDataShop.HasLevelAccessToCandy(RC.CoreData.CurrentLevel.levelID);
			if(levelHasCandyOnAccess){
				gotLoot = new System.Action (addCandy);
			}else{
				gameObject.SetActive (false);
			}
			break;
		}

		updateType ();
		setDefaultOzPosition ();
	}


	void OnTriggerEnter2D(){
		// Collection is ignored while a splash is showing or the game state is none or restart,
		// and the loot stays collectable.
		if(CoreData.SomeSplashIsActive||
			CoreData.gameState == CoreData.GameState.none ||
			CoreData.gameState == CoreData.GameState.restart
		)
		{
			return;
		}

		if (!isEmpty) {
			isEmpty = true;

			allCollectedLootsList.Add (this);

			gotLoot ();
			// The float target is 2.5 units above the current position; the move lasts 0.85 s and
			// then calls destroyObject.
			Vector3 needPosition = new Vector3 (lootTransform.position.x, lootTransform.position.y + 2.5f, lootTransform.position.z);

			// The fade is skipped for a sprite that is already transparent.
			if (icon.color.a > 0.001f) {
				icon.DOColor (ColorPresets.TRANSPARENT, lootAnimationTime).SetEase(Ease.Linear);
			}
			if (glow.color.a > 0.001f) {
				glow.DOColor (ColorPresets.TRANSPARENT, lootAnimationTime).SetEase(Ease.Linear);
			}

			lootTransform.DOMove (needPosition, lootAnimationTime).SetEase (Ease.Linear).OnComplete (destroyObject);

			AudioManager.PlayLootFx (lootTypeCash);
		}
	}

	private void battaryReaction(){
		// Refills energy to energyRealLimit and counts one jerrycan; unlike the other reactions,
		// this one runs regardless of the game state.
		GameController.needActiveSplashEnd = false;
		CoreData.CurrentLevel.energy = CoreData.CurrentLevel.energyRealLimit;
		CoreData.CurrentLevel.totalJerrycansCollected ++;
	}

	private void dropBoxReaction(){
		if(CoreData.gameState != CoreData.GameState.gameRuning)
			return;

		// Example: CoeffCoins 1 and CoinsInDropBox 10 give 10 coins, or 20 while an active event
		// doubles loot counts.
		int coinsCount = (int)(CoeffCoins * CoreDataShop.CoinsInDropBox);

		if(GameEventsData.SomeGameEventIsActive){
			GameEvent GE = GameEventsData.ActiveGameEvent;
			if(GE.CurrentEventTarget == GameEvent.EventTarget.Loots && GE.CurrentEventType == GameEvent.EventType.DoubleCount){
				coinsCount *= 2;
			}
		}

		CoreData.CurrentLevel.addCoin(coinsCount);
		CoreData.CurrentLevel.totalCoinsCollected += coinsCount;
		CoreData.CurrentLevel.countOfBox++;

		// Shows the reward as "+N" and swaps the icon to sprite 67, which is the Money00 value.
		coinsCoutMesh.gameObject.SetActive (true);
		coinsCoutMesh.text = "+" + TextFormatter.FormatNumber (coinsCount);
		coinsCoutMesh.Commit ();
		icon.SetSprite (67);
	}

	private void addCoinsForMoneyLoot(){
		if(CoreData.gameState != CoreData.GameState.gameRuning)
			return;

		// Types with no entry in LootCoins add nothing.
		if (CoreDataShop.LootCoins.ContainsKey (lootTypeCash)) {
			int coinsCount = (int)(CoeffCoins * CoreDataShop.LootCoins [lootTypeCash]);

			if(GameEventsData.SomeGameEventIsActive){
				GameEvent GE = GameEventsData.ActiveGameEvent;
				if(GE.CurrentEventTarget == GameEvent.EventTarget.Loots && GE.CurrentEventType == GameEvent.EventType.DoubleCount){
					coinsCount *= 2;
				}
			}

			CoreData.CurrentLevel.addCoin (coinsCount);
			CoreData.CurrentLevel.totalCoinsCollected += coinsCount;
		}
	}

	private void pumpkinReaction(){
		if(CoreData.gameState != CoreData.GameState.gameRuning)
			return;

		if (CoreData.gameMode.Id != CoreData.GameModeId.SpecialEvent) {
			return;
		}

		// Recording the position lets Start hide this pumpkin on later loads through
		// LootWasFounded.
		CoreData.CurrentLevel.SpecialEvent.SetLootFounded (lootTransform.position);

		coinsCoutMesh.gameObject.SetActive (true);
		coinsCoutMesh.transform.localPosition = new Vector3 (-1.13f, 0f, coinsCoutMesh.transform.localPosition.z);
		// The label reads found over needed, for example 3/10.
		coinsCoutMesh.text = CoreData.CurrentLevel.SpecialEvent.SpecialLootsFounded + "/" + CoreData.CurrentLevel.SpecialEvent.SpecialLootNeeded;
		coinsCoutMesh.Commit ();
		icon.SetSprite (89);
	}

	private void tokenReaction(){
		if(CoreData.gameState != CoreData.GameState.gameRuning)
			return;

		if (CoreData.gameMode.Id != CoreData.GameModeId.SpecialEvent) {
			return;
		}

		CoreData.CurrentLevel.SpecialEvent.SetLootFounded (lootTransform.position);

		coinsCoutMesh.gameObject.SetActive (true);
		coinsCoutMesh.transform.localPosition = new Vector3 (-1.13f, 0f, coinsCoutMesh.transform.localPosition.z);
		coinsCoutMesh.text = CoreData.CurrentLevel.SpecialEvent.SpecialLootsFounded + "/" + CoreData.CurrentLevel.SpecialEvent.SpecialLootNeeded;
		coinsCoutMesh.Commit ();
		icon.SetSprite (108);
	}

	private void addCandy(){
		if(CoreData.gameState != CoreData.GameState.gameRuning)
			return;
		RC.CoreData.CurrentLevel.addCandy(1);
	}

	public static void ActivateLootsOfType(LootType _lootType){
		// Works on a copy of the list. Matching loots are removed from the copy and reset: made
		// active, moved to their start position, given their start colours and made collectable
		// again. The static field is then pointed at the copy. The foreach keeps enumerating the
		// original list, because its enumerator was taken before the reassignment.
		List<BaseLoot> UncollectedLoots = new List<BaseLoot>(allCollectedLootsList);

		foreach (BaseLoot item in allCollectedLootsList) {
			if (item.lootType == _lootType) {
				UncollectedLoots.Remove (item);
				item.isEmpty = false;
				item.gameObject.SetActive (true);
				item.lootTransform.position = item.startPos; 
				item.icon.color = item.iconStartColor; 
				item.glow.color = item.glowStartColor; 
			}
			allCollectedLootsList = UncollectedLoots;
		}
	}

}
