using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Button that shows its tooltip object while it is held down.
    /// </summary>
    public class TooltipBtn : SimpleBtn
    {
        [SerializeField] private GameObject tooltip;

        protected override void Start()
        {
            base.Start();
            tooltip.SetActive(false);
        }

        protected override void onBtnDown(tk2dUIItem item)
        {
            base.onBtnDown(item);
            tooltip.SetActive(true);
        }

        protected override void onBtnUp(tk2dUIItem item)
        {
            base.onBtnUp(item);
            tooltip.SetActive(false);
        }
    }
}
