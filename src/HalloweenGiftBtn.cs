/*
 * Drives a button that lets the player claim a randomly chosen, not yet purchased Halloween
 * equipment item once their candy balance reaches a cost that rises with each claim. The chosen id
 * and a counter index live in static fields and are persisted in PlayerPrefs. updateStatus
 * refreshes them and picks one of three states from the balance. Setting the state property runs
 * view transitions, then text, then click-handler rewiring. While the button is enabled, balance
 * changes re-run updateStatus. Claiming purchases the item, which makes updateEquipment choose the
 * next one.
 */
using System.Linq;
using RC;
using RC.Currency;
using DG.Tweening;
using TORDATOR;
using UnityEngine;

public class HalloweenGiftBtn : MonoBehaviour
{
    private enum GiftBtnStates
    {
        AllComplete,
        GiveGift,
        Lock
    }

    /// <summary>
    /// -1 means the values are not yet loaded from PlayerPrefs; -2 means no unpurchased item
    /// remains.
    /// </summary>
    private const int NOT_INIT_EQUIPMET = -1;
    private const int NOT_FOUND_EQUIPMET = -2;
    /// <summary>
    /// The cost grows linearly with equipmentIndex: index 0 costs 0 candies, and index 2 costs 300.
    /// </summary>
    private const int DELTA_COST = 150;

    [SerializeField] private tk2dUIItem uiItem;
    [SerializeField] private tk2dBaseSprite icon;
    [SerializeField] private ShadowTextMesh text;
    [SerializeField] private tk2dBaseSprite candy;
    [SerializeField] private tk2dBaseSprite secondBgr;

    [SerializeField, Header("Scale animation")]
    private AnimationCurve scaleAnimCurve;

    [SerializeField] private Color iconFadeColor = new Color(0.5f, 0.5f, 0.5f, 0.7f);
    [SerializeField] private float fadeAnimDuration = 0.4f;
    [SerializeField] private float scaleAnimAmplitude = 0.2f;
    [SerializeField] private float scaleAnimDuration = 0.4f;

    /// <summary>
    /// Static, so every instance shares the current gift.
    /// </summary>
    public static int equipmentId = NOT_INIT_EQUIPMET;
    public static int equipmentIndex = NOT_INIT_EQUIPMET;

    private Tween giftBtnScaleTween
    {
        // New tweens pass through DOEAnimation.SetTween with the cache field; assigning null is
        // how callers drop the running tween.
        set { DOEAnimation.SetTween(ref giftBtnScaleTweenCache, value); }
    }

    private Tween giftBtnFadeTween
    {
        set { DOEAnimation.SetTween(ref giftBtnFadeTweenCache, value); }
    }

    private Tween giftBtnScaleTweenCache;
    private Tween giftBtnFadeTweenCache;

    /// <summary>
    /// The default is AllComplete, the first enum member, so the first assignment is treated as a
    /// transition from AllComplete.
    /// </summary>
    private GiftBtnStates stateCahce;

    private GiftBtnStates state
    {
        get { return stateCahce; }
        set
        {
            // The old state must be captured before overwriting, because both updateView and
            // updateEvents branch on the pair.
            GiftBtnStates oldState = stateCahce;
            stateCahce = value;
            updateView(oldState, value);
            updateText();
            updateEvents(oldState, value);
        }
    }

    private void OnEnable()
    {
        updateEquipment();
        updateStatus();
        CurrencyManager.GetCurrency(CurrencyType.CANDY).onBalanceChange += updateStatus;
    }

    private void OnDisable()
    {
        // Forcing AllComplete detaches any click handler and winds down the highlight before the
        // balance subscription is removed.
        state = GiftBtnStates.AllComplete;
        CurrencyManager.GetCurrency(CurrencyType.CANDY).onBalanceChange -= updateStatus;
    }

    private void giftBtnScalAnimation()
    {
        secondBgr.gameObject.SetActive(true);
        secondBgr.color = Color.white;

        icon.color = Color.white;

        uiItem.transform.localScale = Vector3.one;
        // With -1 loops the pulse repeats until it is replaced or cleared through
        // giftBtnScaleTween.
        giftBtnScaleTween =
            uiItem.transform.DOScale(1 + scaleAnimAmplitude, scaleAnimDuration)
                .SetEase(scaleAnimCurve)
                .SetLoops(-1)
                .OnComplete(() => { giftBtnScaleTweenCache = null; });
    }

    private void giftBtnFadeAnimation()
    {
        secondBgr.color = Color.white;

        // Stops the pulse before fading the highlight out; the fade's completion hides secondBgr.
        giftBtnScaleTween = null;
        giftBtnFadeTween =
            secondBgr.DOFade(0, fadeAnimDuration)
                .OnComplete(() =>
                {
                    secondBgr.gameObject.SetActive(false);
                    giftBtnFadeTweenCache = null;
                });
    }

    private void updateText()
    {
        switch (state)
        {
            case GiftBtnStates.AllComplete:
                text.setText(TextPresets.Get(TextPresets.Done));
                text.transform.localPosition = Vector3.zero;
                candy.gameObject.SetActive(false);
                break;
            case GiftBtnStates.Lock:
                candy.gameObject.SetActive(true);

                int currentCandies = CurrencyManager.GetCurrency(CurrencyType.CANDY).GetBalance();
                // Example: balance 120 with index 1 shows "120/150".
                int cost = DELTA_COST * equipmentIndex;
                text.setText(currentCandies + "/" + cost);

                RC2Utill.PositionIconAndText(candy, text.MainMesh, RC2Utill.Anchor.Middle, 0, true);
                break;
            case GiftBtnStates.GiveGift:
                text.setText(TextPresets.Get(TextPresets.Claim));
                text.transform.localPosition = Vector3.zero;
                candy.gameObject.SetActive(false);
                break;
        }
    }

    private void updateView(GiftBtnStates oldState, GiftBtnStates newState)
    {
        Debug.LogFormat("(75d0d8-0) Transition from '{0}' to '{1}'.", oldState, newState);

        switch (oldState)
        {
            case GiftBtnStates.AllComplete:
                switch (newState)
                {
                    case GiftBtnStates.GiveGift:
                        // Drops any pending fade, whose completion would otherwise deactivate
                        // secondBgr while the pulse runs.
                        giftBtnFadeTween = null;
                        giftBtnScalAnimation();
                        break;
                    case GiftBtnStates.Lock:
                        secondBgr.gameObject.SetActive(false);
                        icon.color = iconFadeColor;
                        break;
                    case GiftBtnStates.AllComplete:
                        secondBgr.gameObject.SetActive(false);
                        icon.color = Color.white;
                        break;
                }
                break;
            case GiftBtnStates.GiveGift:
                switch (newState)
                {
                    case GiftBtnStates.AllComplete:
                        giftBtnFadeAnimation();
                        break;
                    case GiftBtnStates.Lock:
                        giftBtnFadeAnimation();
                        icon.DOColor(iconFadeColor, fadeAnimDuration);
                        break;
                }
                break;
            case GiftBtnStates.Lock:
                switch (newState)
                {
                    case GiftBtnStates.AllComplete:
                        icon.color = Color.white;
                        break;
                    case GiftBtnStates.GiveGift:
                        giftBtnScalAnimation();
                        icon.DOColor(Color.white, fadeAnimDuration);
                        secondBgr.gameObject.SetActive(true);
                        // Fades the highlight back in from the alpha left by the earlier fade-out.
                        giftBtnFadeTween = secondBgr.DOFade(1, fadeAnimDuration);
                        break;
                    // This branch also catches Lock to Lock, which updateStatus produces when the
                    // balance changes but stays below the cost.
                    default:
                        Debug.LogErrorFormat("(75d0d8-1) Unexpected transition from '{0}' to '{1}'.", oldState,
                            newState);
                        break;
                }
                break;
        }
    }

    private void updateEvents(GiftBtnStates oldState, GiftBtnStates newState)
    {
        // The old handler is removed before the new one is added, so a repeated GiveGift leaves
        // exactly one giveGift subscription.
        switch (oldState)
        {
            case GiftBtnStates.GiveGift:
                uiItem.OnClick -= giveGift;
                break;
            case GiftBtnStates.Lock:
                uiItem.OnClick -= showOffer;
                break;
        }

        switch (newState)
        {
            case GiftBtnStates.GiveGift:
                uiItem.OnClick += giveGift;
                break;
            case GiftBtnStates.Lock:
                uiItem.OnClick += showOffer;
                break;
        }
    }

    private void updateStatus()
    {
        updateEquipment();
        // The cost is computed after updateEquipment, so a newly chosen item uses the incremented
        // index.
        int cost = DELTA_COST * equipmentIndex;

        if (equipmentId == NOT_FOUND_EQUIPMET)
        {
            state = GiftBtnStates.AllComplete;
            return;
        }

        // Example: at index 2, a balance of 300 gives GiveGift and a balance of 299 gives Lock.
        if (CurrencyManager.GetCurrency(CurrencyType.CANDY).GetBalance() >= cost)
        {
            state = GiftBtnStates.GiveGift;
        }
        else
        {
            state = GiftBtnStates.Lock;
        }
    }

    private static void updateEquipment()
    {
        // On a fresh install both keys are missing, so id is -2 and index is -1. The branch below
        // then picks an item and raises the index to 0, making the first gift cost 0.
        if (equipmentId == NOT_INIT_EQUIPMET)
        {
            equipmentId = PlayerPrefs.GetInt("Halloween2016EquipmentId", NOT_FOUND_EQUIPMET);
            equipmentIndex = PlayerPrefs.GetInt("Halloween2016EquipmentIndex", NOT_INIT_EQUIPMET);
        }

        // Chooses a new item when none was found or when the current one has been bought, and
        // persists both values.
        if (equipmentId == NOT_FOUND_EQUIPMET || CoreDataShop.EquipmentWasPurchased(equipmentId))
        {
            equipmentId = findNextEquipment();
            equipmentIndex++;
            PlayerPrefs.SetInt("Halloween2016EquipmentId", equipmentId);
            PlayerPrefs.SetInt("Halloween2016EquipmentIndex", equipmentIndex);
        }
    }

    private static int findNextEquipment()
    {
        var notPurchasedEquipment =
            CoreDataShop.HalloweenEquipment.Where(equipmenId => !CoreDataShop.EquipmentWasPurchased(equipmenId))
                .ToList();

        if (notPurchasedEquipment.Count == 0)
        {
            return NOT_FOUND_EQUIPMET;
        }

        // The int overload of Random.Range excludes its upper bound, so any list position can be
        // chosen.
        return notPurchasedEquipment[UnityEngine.Random.Range(0, notPurchasedEquipment.Count)];
    }

    private void giveGift()
    {
        // The equipment id doubles as the popup's sprite id, which HalloweenGift resolves through
        // its equipment or parts tables.
        SplashController.Instance.halloweenGift.SetSprite(equipmentId)
            .OnPressOk(() =>
            {
                // The item is purchased before updateStatus runs, so updateEquipment sees it as
                // bought and moves on. Analytics logs before that update, using the claimed item's
                // index plus one.
                CoreDataShop.PurchaseEquipment(equipmentId);
                RC.SDK.Analytics.Instance.LogEventChestOpen(equipmentIndex + 1, equipmentId.ToString());
                updateStatus();

                SplashController.Instance.halloweenGift.CloseSplash();
            })
            .OpenSplash();
    }

    private void showOffer()
    {
        // In the Lock state, a click opens the candy offer splash instead.
        SplashController.Instance.getCandyOffer.OpenSplash();
    }
}
