/*
 * Forwards recording and sharing calls to the single EveryplayManager instance once that instance
 * reports itself initialized. Init does something only on the first call that has an assigned
 * manager and no earlier manager setup. With no manager assigned, WasInit stays false, so a later
 * Init call can still succeed.
 */
using UnityEngine;

namespace RC.SDK
{
    // Static entry point for video recording and sharing over EveryplayManager. Calls made before the
    // manager is initialized do nothing.
    public class EveryplaySDK : BaseSDK
    {
        [SerializeField]
        private EveryplayManager everyplayManager;

        public override void Init()
        {
            if (!WasInit && everyplayManager != null && !EveryplayManager.WasInit)
            {
                EveryplayManager.Init(everyplayManager);
                WasInit = true;
            }
        }

        public static bool VideoBufferIsActive
        {
            // Reads false, rather than throwing, while the manager is not initialized, because the
            // && test stops before Instance is touched.
            get { return EveryplayManager.WasInit && EveryplayManager.Instance.VideoBufferIsActive; }
        }

        public static void StartRecording()
        {
            if (EveryplayManager.WasInit)
                EveryplayManager.Instance.StartRecording();
        }

        public static void StopRecording()
        {
            if (EveryplayManager.WasInit)
                EveryplayManager.Instance.StopRecording();
        }

        public static void PauseRecording()
        {
            if (EveryplayManager.WasInit)
                EveryplayManager.Instance.PauseRecording();
        }

        public static void ResumeRecording()
        {
            if (EveryplayManager.WasInit)
                EveryplayManager.Instance.ResumeRecording();
        }

        public static void ShareVideo(int levelId, string distance)
        {
            if (EveryplayManager.WasInit)
                EveryplayManager.Instance.ShareVideo(levelId, distance);
        }
    }
}
