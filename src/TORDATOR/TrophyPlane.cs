/*
 * Shows one trophy as a panel whose visuals and input depend on the trophy's state, read from
 * CoreDataShop.AllTrophies by the stored ID. SetContent sets the ID, title and icon.
 * updateContent, which also runs on each enable, resets every element and rebuilds it for BLOCKED,
 * COMPLETE, EMPTY or NOT_COMPLETE. Two cached flags attach and detach the panel's click handlers
 * and the claim button's handler, so each is subscribed at most once. Claiming grants the trophy's
 * parts and equipment, then plays a tween sequence that ends by calling updateContent again.
 */
namespace TORDATOR
{
    using DG.Tweening;
    using RC;
    using RC.DataItem;
    using RC.SDK;
    using RC.UI;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Serialization;

    [RequireComponent(typeof(tk2dUIItem))]
    public class TrophyPlane : RC.UI.BasePlane
    {
        [SerializeField]
        private tk2dSprite iconSprite;

        [SerializeField]
        private ShadowTextMesh titleText;

        [SerializeField]
        private ShadowTextMesh infoText;

        [SerializeField]
        private SimpleBtn claimBtn;

        [SerializeField]
        private tk2dSprite bgInactive;

        [SerializeField]
        private tk2dSprite bgActive;

        [SerializeField]
        private AnimationCurve infoTextCurve;

        [SerializeField]
        private AnimationCurve claimBtnCurve;

        [SerializeField]
        private AnimationCurve bgActiveCurve;

        [SerializeField]
        private tk2dUIItem item;

        /// <summary>
        /// Forwarded from the tk2dUIItem's press and release only while panel clicks are enabled.
        /// </summary>
        [SerializeField]
        private UnityEvent OnUp;

        [SerializeField]
        private UnityEvent OnDown;

        [SerializeField]
        private float border = 0.2f;

        [SerializeField]
        private float durationBackground = 0.4f;

        [SerializeField]
        private float durationText       = 0.4f;

        [SerializeField]
        private DOEOpeningClosing showAndHideAnimation;

        /// <summary>
        /// -1 means no trophy has been set yet; updateContent does nothing until SetContent
        /// replaces it.
        /// </summary>
        private int trophyID = -1;

        private bool isClickEnableCache;
        private bool isClaimButtonEnableCache;

        public override float Border
        {
            get { return this.border; }
        }

        /// <summary>
        /// Setting the same value again does nothing, so the three handlers are never added twice;
        /// true adds them and false removes them.
        /// </summary>
        private bool isClickEnable
        {
            set
            {
                if (this.isClickEnableCache == value)
                    return;

                this.isClickEnableCache = value;

                if (this.isClickEnableCache)
                {
                    this.item.OnDown += this.OnDown.Invoke;
                    this.item.OnUp   += this.OnUp.Invoke;
                    this.item.OnClick += this.clickPanel;
                }
                else
                {
                    this.item.OnDown -= this.OnDown.Invoke;
                    this.item.OnUp   -= this.OnUp.Invoke;
                    this.item.OnClick -= this.clickPanel;
                }
            }
        }

        private bool isClaimButtonEnable
        {
            set
            {
                if (this.isClaimButtonEnableCache == value)
                    return;

                this.isClaimButtonEnableCache = value;

                if (this.isClaimButtonEnableCache)
                {
                    this.claimBtn.OnButtonClick += this.claimBtnclick;
                }
                else
                {
                    this.claimBtn.OnButtonClick -= this.claimBtnclick;
                }

                // Setting true while the object is inactive in the hierarchy adds the handler,
                // then the nested call with false removes it and clears the cache, so a hidden
                // plane never keeps the claim handler.
                if (!this.gameObject.activeInHierarchy)
                    this.isClaimButtonEnable = false;

            }
        }

        /// <summary>
        /// Re-reads the trophy state each time the plane is shown, since updateContent skips all
        /// work while the plane is inactive.
        /// </summary>
        private void OnEnable()
        {
            this.updateContent();
        }

        /// <summary>
        /// Detaching on disable keeps both caches in step with the actual subscriptions.
        /// </summary>
        private void OnDisable()
        {
            this.isClickEnable        = false;
            this.isClaimButtonEnable  = false;
        }

        public void SetContent(TrophyData trData)
        {
            this.trophyID = trData.ID;

            // CheckState is run on the trophy before the display is built from its state.
            if (trophyID != -1 && CoreDataShop.AllTrophies.ContainsKey(trophyID))
                CoreDataShop.AllTrophies[trophyID].CheckState();

            this.titleText.setText(TextPresets.Get(trData.LocalizationCodeName));
            this.iconSprite.SetSprite(trData.ID);

            // On an inactive plane this returns early, and OnEnable fills in the state part later.
            this.updateContent();
        }

        public override void OnEnter()
        {
            showAndHideAnimation.Open();
        }

        public override void OnExit()
        {
            showAndHideAnimation.Close();
        }

        /// <summary>
        /// Panel clicks are turned off first. A trophy that is already EMPTY is then ignored;
        /// otherwise its parts and equipment are granted and the claim animation plays. For ID 561,
        /// the ViewFromAbove achievement is also set to 100.
        /// </summary>
        private void claimBtnclick(object sender)
        {
            this.isClickEnable = false;

            if (CoreDataShop.AllTrophies[this.trophyID].State == TrophyData.TrophyState.EMPTY)
                return;

            if (CoreDataShop.AllTrophies.ContainsKey(this.trophyID))
                CoreDataShop.AllTrophies[this.trophyID].GetAllPartsAndEquips();

            this.claimAnimation();
            
            if (this.trophyID == 561)
                GameCenterSDK.SetAchievements(100, CoreDataSocial.Achievements.ViewFromAbove);
        }

        /// <summary>
        /// Only EMPTY and NOT_COMPLETE trophies open a splash, the finished one or the progress
        /// one; any other state does nothing.
        /// </summary>
        private void clickPanel()
        {
            if (CoreDataShop.AllTrophies.ContainsKey(this.trophyID))
            {
                if (CoreDataShop.AllTrophies[this.trophyID].State == TrophyData.TrophyState.EMPTY)
                {
                    SplashController.Instance.splashTrophiesComplete.SetContent(this.trophyID);
                    SplashController.Instance.splashTrophiesComplete.OpenSplash();
                }
                else if (CoreDataShop.AllTrophies[this.trophyID].State == TrophyData.TrophyState.NOT_COMPLETE)
                {
                    SplashController.Instance.splashTrophies.SetContent(this.trophyID);
                    SplashController.Instance.splashTrophies.OpenSplash();
                }
            }
        }

        private void changeGameObjectState()
        {
            this.bgInactive.gameObject.SetActive(false);
        }

        private void updateContent()
        {
            if (this.trophyID == -1 || !this.gameObject.activeInHierarchy)
                return;

            if (CoreDataShop.AllTrophies.ContainsKey(this.trophyID))
            {
                Debug.Log("TrophyPlane: " + CoreDataShop.AllTrophies[this.trophyID].State);

                // Every element is hidden, scales and colour are reset and both handler sets are
                // detached, undoing whatever a previous state or claimAnimation left, before the
                // current state turns on its own parts.
                this.infoText.gameObject.SetActive(false);
                this.claimBtn.gameObject.SetActive(false);
                this.bgActive.gameObject.SetActive(false);
                this.bgInactive.gameObject.SetActive(false);

                this.infoText.transform.localScale = Vector3.one;
                this.claimBtn.transform.localScale = Vector3.one;
                this.bgInactive.color = ColorPresets.NORMAL;
                this.isClaimButtonEnable = false;
                this.isClickEnable       = false;


                switch (CoreDataShop.AllTrophies[this.trophyID].State)
                {
                    // Blocked: a label over the active background, with no input.
                    case TrophyData.TrophyState.BLOCKED:
                        this.infoText.gameObject.SetActive(true);
                        this.infoText.setText(TextPresets.Get(TextPresets.Blocked));
                        this.bgActive.gameObject.SetActive(true);
                        break;

                    // Complete: the claim button over the inactive background; only this state
                    // attaches the claim handler.
                    case TrophyData.TrophyState.COMPLETE:
                        this.bgInactive.gameObject.SetActive(true);
                        this.claimBtn.gameObject.SetActive(true);
                        this.claimBtn.SetText(TextPresets.Get(TextPresets.Claim));
                        this.isClaimButtonEnable = true;
                        break;

                    // EMPTY shows Done and stays clickable, opening the finished-trophy splash.
                    case TrophyData.TrophyState.EMPTY:
                        this.bgActive.gameObject.SetActive(true);
                        this.infoText.gameObject.SetActive(true);
                        this.infoText.setText(TextPresets.Get(TextPresets.Done));
                        this.isClickEnable = true;
                        break;

                    case TrophyData.TrophyState.NOT_COMPLETE:
                        this.bgInactive.gameObject.SetActive(true);
                        this.infoText.gameObject.SetActive(true);
                        // For example, 2 of 5 tasks completed gives "Progress: 2/5".
                        var progressText = CoreDataShop.AllTrophies[this.trophyID].GetCountCompletedTask().ToString() + "/" + CoreDataShop.AllTrophies[this.trophyID].TaskList.Count.ToString();
                        this.infoText.setText(TextPresets.Get(TextPresets.Progress) + ": " + progressText);
                        this.isClickEnable = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs two tweens at once. The claim button shrinks to zero over half of durationText,
        /// then is hidden while the Done text grows from zero back to full scale over the other
        /// half; with durationText 0.4, each step takes 0.2 seconds. Meanwhile bgActive fades in
        /// from transparent over durationBackground. After that, the inactive background is hidden
        /// and updateContent rebuilds the panel from the trophy's new state.
        /// </summary>
        private void claimAnimation()
        {
            this.bgInactive.gameObject.SetActive(true);

            this.infoText.gameObject.SetActive(false);
            this.infoText.transform.localScale = Vector3.one;
            this.infoText.MainMesh.color = ColorPresets.NORMAL;
            this.infoText.setText(TextPresets.Get(TextPresets.Done));

            this.claimBtn.gameObject.SetActive(true);
            this.claimBtn.transform.localScale = Vector3.one;

            this.claimBtn.transform.DOScale(0f, this.durationText / (float) 2.0).SetEase(this.claimBtnCurve).OnComplete(() =>
            {
                this.claimBtn.gameObject.SetActive(false);
                this.infoText.gameObject.SetActive(true);
                this.infoText.transform.DOScale(0f, this.durationText / (float)2.0).SetEase(this.infoTextCurve).From();
            });

            this.bgActive.gameObject.SetActive(true);
            this.bgActive.color = ColorPresets.TRANSPARENT;

            this.bgActive.DOFade(1f, this.durationBackground).SetEase(this.bgActiveCurve).OnComplete(() =>
            {
                this.bgInactive.gameObject.SetActive(false);
                this.updateContent();
            });
        }
    }
}
