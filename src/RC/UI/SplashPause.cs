/*
 * Pause menu shown during play. While open, it sets CoreData.SomeSplashIsActive and wires resume,
 * main menu, restart and two banner links. Each button sets CoreData.gameState and closes the
 * splash. Main menu and restart first let the current game mode react through
 * SplashPauseSpecialCloseReaction. The Android back button acts as resume.
 */
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
    public class SplashPause : SplashBase
    {
        #region serialize field region

        [SerializeField]
        private SimpleBtn btnResume;
        [SerializeField]
        private SimpleBtn btnMainMenu;
        [SerializeField]
        private SimpleBtn btnRestart;
        [SerializeField]
        private tk2dUIItem topBanner;
        [SerializeField]
        private tk2dUIItem bottomBanner;
        [SerializeField]
        private ShadowTextMesh headLabelTextMesh;
        #endregion
        #region Constructors
        public SplashPause() { }
        #endregion

        #region standart unity methods region

        protected override void Awake()
        {
            base.Awake();
            gameObject.SetActive(false);
        }

        #endregion

        #region Unity event function region

        protected override void OnEnable()
        {
            base.OnEnable();
            // Stays true from here until OnDisable resets it when the splash closes.
            CoreData.SomeSplashIsActive = true;
            headLabelTextMesh.setText(TextPresets.Get(TextPresets.SPLASH_PAUSE_OUR_GAMES));
            btnResume.OnButtonClick += resumeBtnClick;
            btnMainMenu.OnButtonClick += mainMenuBtnClick;
            btnRestart.OnButtonClick += restartBtnClick;
            topBanner.OnRelease += clickOnTopBanner;
            bottomBanner.OnRelease += clickOnBottomBanner;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            CoreData.SomeSplashIsActive = false;
            btnResume.OnButtonClick -= resumeBtnClick;
            btnMainMenu.OnButtonClick -= mainMenuBtnClick;
            btnRestart.OnButtonClick -= restartBtnClick;
            topBanner.OnRelease -= clickOnTopBanner;
            bottomBanner.OnRelease -= clickOnBottomBanner;
        }

     
        #endregion

        public override bool AndroindBackButtonPress()
        {
            // Back behaves as resume and always returns true.
            resumeBtnClick(null);
            return true;
        }

        #region Event handling methods region

        private void resumeBtnClick(object sender)
        {
            // The state is set before CloseSplash, so anything run on close already sees
            // gameRuning.
            CoreData.gameState = CoreData.GameState.gameRuning;
            CloseSplash();
        }

        private void mainMenuBtnClick(object sender)
        {
            // The game mode reacts before the state changes to mainMenu.
            specialCloseReaction();
           CoreData.gameState = CoreData.GameState.mainMenu;
            CloseSplash();
        }

        private void restartBtnClick(object sender)
        {
            specialCloseReaction();
            CoreData.gameState = CoreData.GameState.restart;
            CloseSplash();
        }
        private void clickOnTopBanner()
        {
            // Each banner opens a fixed URL taken from URLPresets.
            Application.OpenURL(URLPresets.GooglePlay_ParkingMania);
         }
        private void clickOnBottomBanner()
        {
            Application.OpenURL(URLPresets.GooglePlay_DeadAhead);
        }

        private void specialCloseReaction()
        {
            CoreData.gameMode.SplashPauseSpecialCloseReaction();
        }
        #endregion
    }
}
