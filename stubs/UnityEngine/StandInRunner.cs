// Stand-in helper (no Unity counterpart): runs the stand-in services' callbacks on the next frame, as the real SDKs
// answer asynchronously. A hidden object kept across scene loads; made again after EngineHost.Reset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal class StandInRunner : MonoBehaviour
    {
        static StandInRunner instance;
        static readonly List<Action> queue = new List<Action>();

        public static void NextFrame(Action action)
        {
            if (instance == null)
            {
                queue.Clear();   // anything queued before a reset belongs to destroyed objects
                var go = new GameObject("StandInRunner");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StandInRunner>();
            }
            queue.Add(action);
        }

        void Update()
        {
            var run = queue.ToArray();
            queue.Clear();
            foreach (var a in run) a();
        }
    }
}
