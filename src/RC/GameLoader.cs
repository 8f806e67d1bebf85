using UnityEngine;

namespace RC
{
    // Loader scene: loads the bundled content, then the saved game (which needs the content),
    // then asks the config server (CoreDataConfigManager.LoadingConfigWasComplete reports the
    // answer). This runs in Start, after every Awake of the scene, so GameSystemInitializer has
    // started the services (Analytics, time counter) by then. Later, when the game comes back
    // to the foreground, the config is asked for again; the "CanLoadedNewConfig" alarm set after
    // a download allows a new download.
    public class GameLoader : MonoBehaviour
    {
        private bool wentToBackground = false;

        private void Start()
        {
            CoreDataLoader.LoadContentFromAsset();
            CoreDataLoader.LoadAllData();
            CoreDataConfigManager.LoadParametrs();
            GlobalTimeCounter.AlarmActivate += alarmActivate;
            GlobalTimeCounter.OnApplicationActive += applicationActive;
        }

        private void OnDestroy()
        {
            GlobalTimeCounter.AlarmActivate -= alarmActivate;
            GlobalTimeCounter.OnApplicationActive -= applicationActive;
        }

        private void alarmActivate(string alarmID)
        {
            if (alarmID == "CanLoadedNewConfig")
            {
                CoreDataConfigManager.ConfigWasLoaded = false;
            }
        }

        private void applicationActive(int state)
        {
            if (state == 0)
            {
                wentToBackground = true;
            }
            else if (wentToBackground)
            {
                wentToBackground = false;
                // the alarm that ran out in the background fires only in the next LateUpdate: it allows this download already
                if (GlobalTimeCounter.AlarmIsActive("CanLoadedNewConfig") && GlobalTimeCounter.GetLeftTime("CanLoadedNewConfig") <= 0)
                    CoreDataConfigManager.ConfigWasLoaded = false;
                CoreDataConfigManager.LoadParametrs();
            }
        }
    }
}
