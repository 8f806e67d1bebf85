using System;
using UnityEngine;

namespace RC
{
    // Requests the network time (see NTP) on a worker thread with retries; an object of its own waits for the
    // answer on the main thread, where it sets NTP's offset and raises NTP.DateChanged and OnServerTimeHaveUpdated.
    public static class NetworkTime
    {
        public static Action OnServerTimeHaveUpdated = () => { };
        private static ThreadOperationWithRetry<TimeSpan> request;
        private static Waiter waiter;

        public static void RequestNTPTime()
        {
            request = new ThreadOperationWithRetry<TimeSpan>(NTP.Ask, 3, TimeSpan.FromSeconds(1));
            if (waiter == null)
            {
                waiter = new GameObject("NetworkTime").AddComponent<Waiter>();
                UnityEngine.Object.DontDestroyOnLoad(waiter.gameObject);
            }
        }

        private class Waiter : MonoBehaviour
        {
            private void Update()
            {
                if (request == null || !request.IsDone)
                {
                    return;
                }
                ThreadOperationWithRetry<TimeSpan>.OperationResult answer = request.Result;
                request = null;
                if (answer.IsSuccess)
                {
                    NTP.Instance.TimeReceived(answer.Result);
                    OnServerTimeHaveUpdated();
                }
            }
        }
    }
}
