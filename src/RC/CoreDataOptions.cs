using System;
using UnityEngine;

namespace RC
{
    // Player options (sound effects, music, Everyplay recording) and the game time scale.
    // Setting an option saves it and raises its change event.
    public static class CoreDataOptions
    {
        public static event Action soundEffectActiveCacheWasChanged;
        public static event Action soundMusicActiveWasChanged;
        public static event Action EveryplayVideoRecordingActiveCacheWasChanged;

        private static bool soundEffectActiveCache = true;
        private static bool soundMusicActiveCache = true;
        private static bool everyplayEnableCache = false;
        private static bool everyplayActiveCache = false;
        private static float gameTimeScale = 1f;

        public static bool soundEffectActive
        {
            get { return soundEffectActiveCache; }
            set
            {
                soundEffectActiveCache = value;
                CoreDataSaver.SaveSoundEffectState();
                if (soundEffectActiveCacheWasChanged != null) soundEffectActiveCacheWasChanged();
            }
        }

        public static bool soundMusicActive
        {
            get { return soundMusicActiveCache; }
            set
            {
                soundMusicActiveCache = value;
                CoreDataSaver.SaveSoundMusicState();
                if (soundMusicActiveWasChanged != null) soundMusicActiveWasChanged();
            }
        }

        // The player's choice to record races with Everyplay.
        public static bool EveryplayEnable
        {
            get { return everyplayEnableCache; }
            set
            {
                everyplayEnableCache = value;
                CoreDataSaver.SaveEveryplayRecordingState();
                raiseEveryplayChanged();
            }
        }

        // Whether the current game mode allows recording; game modes switch it.
        public static bool EveryplayActive
        {
            get { return everyplayActiveCache; }
            set
            {
                everyplayActiveCache = value;
                raiseEveryplayChanged();
            }
        }

        // Recording runs only when the player enabled it, the game mode allows it and the device
        // supports it.
        public static bool EveryplayVideoRecordingActive
        {
            get { return everyplayEnableCache && everyplayActiveCache && EveryplayDeviceSupported; }
        }

        public static bool EveryplayDeviceSupported
        {
            get { return Everyplay.IsSupported(); }
        }

        // The default of the recording option when the player has not chosen yet.
        public static bool EveryplayDeviceActivity
        {
            get { return Everyplay.IsRecordingSupported(); }
        }

        // While an ad holds the lock, the value is kept but Time.timeScale is not changed.
        public static bool LockTimeScaleByAD { get; set; }

        public static float GameTimeScale
        {
            get { return gameTimeScale; }
            set
            {
                gameTimeScale = value;
                if (!LockTimeScaleByAD)
                {
                    Time.timeScale = value;
                }
            }
        }

        private static void raiseEveryplayChanged()
        {
            if (EveryplayVideoRecordingActiveCacheWasChanged != null) EveryplayVideoRecordingActiveCacheWasChanged();
        }
    }
}
