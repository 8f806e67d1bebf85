/*
 * Wraps the Everyplay recording SDK behind one persistent instance, which Init creates by cloning
 * a prefab. Two flags gate the calls. EveryplayReadyForRecording comes from the SDK's ready
 * callback combined with the user option, and it is overwritten whenever that option changes.
 * VideoBufferIsActive tracks a recording this class started that has not yet been stopped or
 * shared: StartRecording sets it, StopRecording and ShareVideo clear it, and pause and resume act
 * only while it is set. Event handlers are attached in OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;

using RC.UI;

using UnityEngine;

namespace RC.SDK
{
    public sealed class EveryplayManager : BaseSDKManager
    {
        public bool EveryplayReadyForRecording;
        public bool VideoBufferIsActive;

        /// <summary>
        /// Set only by Init and null until then, so Instance returns null and WasInit returns false
        /// before it runs.
        /// </summary>
        static EveryplayManager instanceCache;

        EveryplayManager()
        {
        }

        public static EveryplayManager Instance
        {
            get { return instanceCache; }
        }

        public static bool WasInit
        {
            get { if (Instance != null && Instance.InitWasSuccess) { return true;} return false;}
        }

        /// <summary>
        /// Only the first call has an effect; later calls, even with a different prefab, are
        /// ignored because the cached clone already exists. The clone, not the prefab passed in,
        /// becomes the instance and is kept across scene loads.
        /// </summary>
        public static void Init(EveryplayManager everyplayManager)
        {
            if (instanceCache == null)
            {
                EveryplayManager clone = Instantiate(everyplayManager) as EveryplayManager;
                instanceCache = clone;
                Instance.InitEveryplay();
            }
        }

        public void InitEveryplay()
        {
            Debug.Log("Everyplay init");
            DontDestroyOnLoad(gameObject);
            InitWasSuccess = true;
        }

        void OnEnable()
        {
            Everyplay.ReadyForRecording += OnReadyForRecording;
            Everyplay.RecordingStarted += RecordingStarted;
            Everyplay.RecordingStopped += RecordingStopped;
            Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;

            CoreDataOptions.EveryplayVideoRecordingActiveCacheWasChanged += EveryplayVideoRecordingActiveCacheWasChanged;
        }

        void OnDisable()
        {
            Everyplay.ReadyForRecording -= OnReadyForRecording;
            Everyplay.RecordingStarted -= RecordingStarted;
            Everyplay.RecordingStopped -= RecordingStopped;
            Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;

            CoreDataOptions.EveryplayVideoRecordingActiveCacheWasChanged -= EveryplayVideoRecordingActiveCacheWasChanged;
        }

        public void StartRecording()
        {
            if (!EveryplayReadyForRecording) { return;}
            if (!Everyplay.IsRecording())
            {
                Everyplay.StartRecording();
                VideoBufferIsActive = true;
                Debug.Log("StartRecording.");
            }
        }

        public void StopRecording()
        {
            // Returns only when both flags are off, so a recording started before the option was
            // switched off can still be stopped.
            if (!EveryplayReadyForRecording && !VideoBufferIsActive) { return;}
            if (Everyplay.IsRecording() && VideoBufferIsActive)
            {
                Everyplay.StopRecording();
                VideoBufferIsActive = false;
                Debug.Log("StopRecording.");
            }
        }

        public void PauseRecording()
        {
            if (!EveryplayReadyForRecording) { return;}
            if (!Everyplay.IsPaused() && VideoBufferIsActive)
            {
                Everyplay.PauseRecording();
                Debug.Log("PauseRecording.");
            }
        }

        public void ResumeRecording()
        {
            // Pause and resume both require a recording this class started, and the paused state
            // is read from the SDK, so repeated calls do nothing.
            if (!EveryplayReadyForRecording) { return;} if (Everyplay.IsPaused() && VideoBufferIsActive)
            {
                Everyplay.ResumeRecording();
                Debug.Log("ResumeRecording.");
            }
        }

        public void OpenEveryplay()
        {
            if (!EveryplayReadyForRecording) { return;}
            Everyplay.Show();
            Debug.Log("Show.");
        }

        public void OpenEveryplay(string path)
        {
            if (!EveryplayReadyForRecording) { return;}
            Everyplay.ShowWithPath(path);
            Debug.Log("ShowWithPath " + path + ".");
        }

        public void EditVideo()
        {
            if (!EveryplayReadyForRecording) { return;}
            Everyplay.PlayLastRecording();
            Debug.Log("PlayLastRecording.");
        }

        public void ShareVideo(int levelId, string distance)
        {
            if (!EveryplayReadyForRecording) { return;}
            // Stopping first ends the recording that gets shared; the metadata carries the level
            // name from the game mode and the distance text exactly as given.
            StopRecording();
            var metadata = new Dictionary<string, object>();
            string s = CoreData.gameMode.GetLevelNameForShareVideo(levelId);
            metadata["location"] = s;
            metadata["distance"] = distance;
            Everyplay.SetMetadata(metadata);
            Debug.Log("SetMetadata.");
            Everyplay.ShowSharingModal();
            VideoBufferIsActive = false;
            Debug.Log("ShowSharingModal.");
        }

        /// <summary>
        /// The flag becomes true only when the device and recording are supported, the SDK reports
        /// enabled and the user option is on; a false report leaves the flag as it was.
        /// </summary>
        private void OnReadyForRecording(bool enabled)
        {
            if (!Everyplay.IsSupported())
            {
                Debug.Log("Not supported current device.");
                return;
            }
            if (!Everyplay.IsRecordingSupported())
            {
                Debug.Log("Recording not supported.");
                return;
            }
            if (enabled)
            {
                if (!CoreDataOptions.EveryplayVideoRecordingActive)
                {
                    Debug.Log("Everyplay turn off.");
                    return;
                }
                EveryplayReadyForRecording = true;
                Debug.Log("Was active.");

            }
        }
        void RecordingStarted()
        {
            Debug.Log("RecordingStarted.");
        }

        void RecordingStopped()
        {
            Debug.Log("RecordingStopped.");
        }

        void FaceCamRecordingPermission(bool granted)
        {
            Debug.Log("FaceCamRecordingPermission " + granted + ".");
        }

        void EveryplayVideoRecordingActiveCacheWasChanged()
        {
            // Copies the option straight into the ready flag, so switching the option on sets the
            // flag without waiting for a new SDK ready callback.
            EveryplayReadyForRecording = CoreDataOptions.EveryplayVideoRecordingActive;
        }
    }
}
