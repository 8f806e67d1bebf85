/*
 * Ties a page's transitions to one plane: when the page starts coming in, the bar is hidden, the
 * KTplay button shown and the plane's enter played; when it starts going out, the plane's exit is
 * played.
 */
namespace TORDATOR
{
    using UnityEngine;

    public class TournamentsTypePlaneGenerator : MonoBehaviour
    {
        [SerializeField]
        private RC.UI.BasePlane plane;

        [SerializeField]
        private Page page;

        private void Start()
        {
            this.page.OnComeInStart = this.onComeInStart;
            this.page.OnGoOutStart = this.onGoOutStart;
            // Starts hidden once the page callbacks are wired.
            this.gameObject.SetActive(false);
        }

        private void onComeInStart()
        {
            BarController.Instance.gameObject.SetActive(false);
            KTplayButtonController.Show(this);
            this.plane.OnEnter();
        }

        private void onGoOutStart()
        {
            this.plane.OnExit();
        }
    }
}
