/*
 * A popup that shows one reward's icon and localized name and runs one-shot callbacks through a
 * fluent setter chain. Callers must call SetSprite before the object becomes active, because
 * OnEnable deactivates it again while spriteId is negative. OnDisable resets spriteId to -1, so
 * each showing needs a fresh SetSprite.
 */
using System;
using RC;
using RC.UI;
using DG.Tweening;
using TORDATOR;
using RC.DataItem;
using UnityEngine;

public class HalloweenGift : SplashBase
{
    [SerializeField] public ShadowTextMesh titleText;
    [SerializeField] public float titleTextWidth;

    [SerializeField] public tk2dBaseSprite partIcon;

    [SerializeField] public SimpleBtn okBtn;

    /// <summary>
    /// -1 means no reward has been chosen yet; OnEnable will not let the popup stay active in that
    /// state.
    /// </summary>
    private int spriteId = -1;
    private Action onPressOk;
    private Action onHide;

    protected override void Awake()
    {
        gameObject.SetActive(false);
    }

    protected override void OnEnable()
    {
        okBtn.OnButtonClick += okBtnClick;

        // Guard for enabling without SetSprite: the popup logs the error and hides itself again.
        if (spriteId < 0)
        {
            Debug.LogError("(4284ea) spriteId < 0");
            gameObject.SetActive(false);
            return;
        }
    }

    protected override void OnDisable()
    {
        okBtn.OnButtonClick -= okBtnClick;
        // Reset so that the next showing must call SetSprite again.
        spriteId = -1;
    }

    public HalloweenGift SetSprite(int spriteId)
    {
        // Text key used when the id matches neither the equipment table nor the parts table.
        string text = "Error";
        this.spriteId = spriteId;
        // Equipment sets are checked first; the same int is read as a PartType only when no set
        // uses it as a key. For parts, the icon comes from IconForMenuID rather than from the id
        // itself.
        if (CoreDataShop.AllEquipComplect.ContainsKey(spriteId))
        {
            partIcon.SetSprite(spriteId);
            text = CoreDataShop.AllEquipComplect[spriteId].LocalizationCodeName;
        }
        else if (CoreDataShop.AllParts.ContainsKey((CoreDataShop.PartType) spriteId))
        {
            PartData partData = CoreDataShop.AllParts[(CoreDataShop.PartType) spriteId];
            partIcon.SetSprite(partData.IconForMenuID);
            text = partData.LocalizationCodeName;
        }
        RC2Utill.SetTextWithScaling(titleText, titleTextWidth, TextPresets.Get(text));
        return this;
    }

    public HalloweenGift Open()
    {
        tweenManager.Open();
        return this;
    }

    public HalloweenGift Close()
    {
        tweenManager.Close();
        // Subscribed on each Close; onCompleteAction removes itself, so handlers do not pile up
        // across repeated closes.
        tweenManager.OnComplete += onCompleteAction;
        return this;
    }

    public HalloweenGift OnPressOk(Action onPressOk)
    {
        this.onPressOk = onPressOk;
        return this;
    }

    public HalloweenGift OnHide(Action onHide)
    {
        this.onHide = onHide;
        return this;
    }

    private void okBtnClick(object obj)
    {
        if (onPressOk != null)
        {
            onPressOk();
            // Cleared so that a second press does nothing until OnPressOk is called again.
            onPressOk = null;
        }
    }

    private void onCompleteAction()
    {
        tweenManager.OnComplete -= onCompleteAction;
        if (onHide != null)
        {
            onHide();
            onHide = null;
        }
    }
}
