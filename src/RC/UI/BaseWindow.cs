using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Base of the dialog and offer windows. The close button runs the close action, which closes
    /// the window through the splash stack; subclasses may hook the action to other buttons too
    /// and extend it. Offers that ignore the backdrop are closed this way.
    /// </summary>
    public abstract class BaseWindow : SplashBase
    {
        [SerializeField]
        protected SimpleBtn btnClose;

        protected override void Start()
        {
            base.Start();
            // Hooked once, like the backdrop item, so subclasses that skip base.OnDisable keep
            // exactly one handler.
            if (btnClose != null)
                btnClose.OnButtonClick += closeWindowAction;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (btnClose != null)
                btnClose.OnButtonClick -= closeWindowAction;
        }

        protected virtual void closeWindowAction(object sender)
        {
            CloseSplash();
        }
    }
}
