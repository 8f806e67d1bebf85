/*
 * Runs startup once: on first enable it keeps this object across scene loads and starts a
 * coroutine that activates the extensions initializer one frame later. AllComponentsWasLoaded
 * fires only when two static flags are both set: one by the coroutine after that activation, and
 * one by the CoreDataConfigManager.LoadingConfigWasComplete handler. Whichever side finishes
 * second raises the event. If the config flag is still unset ten seconds later, the coroutine sets
 * it and raises the event anyway.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using RC.DataItem;

namespace RC {
    public class GameLoaderController : MonoBehaviour {
        public static bool LoadingConfigWasCompleteState = false;
        [SerializeField]
        private GameLoader gameloader;
        [SerializeField]
        private GameSystemInitializer gameSystemInitializer;
        [SerializeField]
        private ExtentionsInitializer extentionsInitializer;

        /// <summary>
        /// Starts as an empty delegate, so invoking it with no subscribers does not throw.
        /// </summary>
        public Action AllComponentsWasLoaded = () => { };
        public static bool AllComponentsWasLoadedState = false;
        /// <summary>
        /// Set on the first OnEnable, so later re-enables do not start turnOnComponents again.
        /// </summary>
        private bool componentWasLoaded = false;
        private static Action atx = null;

        private void Awake() {
            RCDebug.StartLogWriter();
        }

        private void OnEnable() {
            Debug.Log(string.Format("(6ace42) GameLoaderController.OnEnable componentWasLoaded:{0}", componentWasLoaded));
            if (!componentWasLoaded) {
                componentWasLoaded = true;
                DontDestroyOnLoad(this);
                StartCoroutine("turnOnComponents");
            }
            // Subscribed on every enable and removed in OnDisable, so the handler is attached once
            // while enabled.
            CoreDataConfigManager.LoadingConfigWasComplete += loadingConfigWasCompleteAction;
        }

        private void OnDisable() {
            CoreDataConfigManager.LoadingConfigWasComplete -= loadingConfigWasCompleteAction;
        }

        private IEnumerator turnOnComponents() {
            Debug.Log("(18d825-0) turnOnComponents");
            yield return null;
            extentionsInitializer.gameObject.SetActive(true);
            yield return null;
            AllComponentsWasLoadedState = true;
            Debug.Log(String.Format("(18d825-1) LoadingConfigWasCompleteState:{0}", LoadingConfigWasCompleteState));
            // Config already finished before components were ready, so the event is raised here.
            if (LoadingConfigWasCompleteState) {
                AllComponentsWasLoaded();
            }
            // Fallback: AllComponentsWasLoadedState is already true at this point, so this fires
            // only if no config completion arrived within ten seconds.
            yield return new WaitForSeconds(10);
            Debug.LogFormat("(18d825-2) LoadingConfigWasCompleteState:{0}, AllComponentsWasLoadedState:{1}", LoadingConfigWasCompleteState, AllComponentsWasLoadedState);
            if (!LoadingConfigWasCompleteState || !AllComponentsWasLoadedState) {
                LoadingConfigWasCompleteState = true;
                AllComponentsWasLoaded();
            }
            Debug.Log("(18d825-3) turnOnComponents end");
        }

        /// <summary>
        /// If components are ready, this is the second signal and raises the event once. Otherwise
        /// it only sets the flag, and the coroutine raises the event.
        /// </summary>
        private void loadingConfigWasCompleteAction(bool configWasApply) {
            if (AllComponentsWasLoadedState) {
                if (!LoadingConfigWasCompleteState) {
                    LoadingConfigWasCompleteState = true;
                    AllComponentsWasLoaded();
                }
            } else {
                LoadingConfigWasCompleteState = true;
            }
        }
    }
}
