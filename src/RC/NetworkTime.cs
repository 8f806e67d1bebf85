using System;

namespace RC
{
    /// <summary>
    /// Requests the network time (see NTP). The source answers at once, so a request raises
    /// NTP.DateChanged and OnServerTimeHaveUpdated before it returns.
    /// </summary>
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
