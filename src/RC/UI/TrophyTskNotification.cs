/*
 * Popup that announces a completed trophy task. It fills the title, the quoted task description
 * and a completed label, then opens. It hides itself after base setup in Awake and closes through
 * SplashController when one exists.
 */
using UnityEngine;
using RC.DataItem;

namespace RC.UI
{
    public class TrophyTskNotification : BaseWindow
    {
        [SerializeField]
        private tk2dTextMesh messageTitle;

        [SerializeField]
        private tk2dTextMesh messageText;

        [SerializeField]
        private tk2dTextMesh completedText;

        protected override void Awake()
        {
            base.Awake();
            gameObject.SetActive(false);
        }

        public void ShowNotificationBox(TrophyData trophyData, BaseTrophyTask trophyTask)
        {
            messageTitle.text = TextPresets.Get(trophyData.LocalizationCodeName);
            // Each text mesh is committed right after its text is set, so the new text is applied
            // before the popup opens.
            messageTitle.Commit();
            messageText.text = "\"" + TextPresets.Get(trophyTask.LocalizationCodeDescription) + "\"";
            messageText.Commit();
            completedText.text = TextPresets.Get(TextPresets.TASK_COMPLETED);
            completedText.Commit();
            OpenSplash();
        }

        public override void CloseSplash()
        {
            if (SplashController.Instance != null)
            {
                SplashController.Instance.CloseSplash(splashName);
            }
            else
            {
                gameObject.SetActive(false);
            }
        
        }
}
}
