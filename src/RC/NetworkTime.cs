using System;

namespace RC
{
    // Requests the network time (see NTP). The source answers at once, so a request raises
    // NTP.DateChanged and OnServerTimeHaveUpdated before it returns.
    public static class NetworkTime
    {
        public static Action OnServerTimeHaveUpdated = () => { };

        public static void RequestNTPTime()
        {
            NTP.Instance.TimeReceived();
            OnServerTimeHaveUpdated();
        }
    }
}
