using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace RC
{
    // Network time (UTC), asked from a time server with a plain SNTP request over UDP (see NetworkTime). The server
    // is the environment variable GAME_TIME_SERVER ("host:port"); unset, the request fails as with no network. Until
    // an answer came IsOk is false and the time is the device clock; then it is the device clock shifted by the
    // answer's offset.
    public class NTP
    {
        private static readonly NTP instance = new NTP();
        private static TimeSpan? offset;

        public event Action<DateTime> DateChanged;

        private NTP()
        {
        }

        public static NTP Instance
        {
            get { return instance; }
        }

        public static bool IsOk
        {
            get { return offset.HasValue; }
        }

        public DateTime DateNow
        {
            get { return offset.HasValue ? DateTime.UtcNow + offset.Value : DateTime.UtcNow; }
        }

        public DateTime Date
        {
            get { return DateNow; }
        }

        // Called by NetworkTime on the main thread when an answer came.
        internal void TimeReceived(TimeSpan newOffset)
        {
            offset = newOffset;
            if (DateChanged != null)
            {
                DateChanged(Date);
            }
        }

        // One SNTP request (RFC 4330, run on a worker thread): the offset is the server's transmit timestamp minus
        // the device clock when the answer came.
        internal static ThreadOperationWithRetry<TimeSpan>.OperationResult Ask()
        {
            var result = new ThreadOperationWithRetry<TimeSpan>.OperationResult();
            string setting = Environment.GetEnvironmentVariable("GAME_TIME_SERVER");
            if (string.IsNullOrEmpty(setting))
            {
                Debug.Log("NTP, no network");
                return result;
            }
            string[] server = setting.Split(':');
            try
            {
                using (var udp = new UdpClient(server[0], int.Parse(server[1])))
                {
                    udp.Client.ReceiveTimeout = 3000;
                    var request = new byte[48];
                    request[0] = 0x1B; // no leap warning, version 3, mode 3 (client)
                    udp.Send(request, request.Length);
                    IPEndPoint from = null;
                    byte[] answer = udp.Receive(ref from);
                    DateTime received = DateTime.UtcNow;
                    ulong stamp = 0;
                    for (int i = 40; i < 48; i++)
                    {
                        stamp = stamp << 8 | answer[i];
                    }
                    long ticks = (long)(stamp >> 32) * TimeSpan.TicksPerSecond + (long)(((stamp & 0xFFFFFFFF) * TimeSpan.TicksPerSecond) >> 32);
                    result.Result = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(ticks) - received;
                    result.IsSuccess = true;
                }
            }
            catch (SocketException e)
            {
                Debug.Log("NTP, " + e.Message);
            }
            return result;
        }
    }
}
