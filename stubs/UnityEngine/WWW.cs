// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP on a background task; non-loopback hosts go to GAME_SERVER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url;
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, byte[] postData)
        {
            m_Url = url;
            var task = Task.Run(() => Fetch(url, postData != null && postData.Length > 0 ? postData : null));
            lock (inFlight) inFlight.Add(task);
        }

        static readonly List<Task> inFlight = new List<Task>();

        // Simulated time runs faster than the wall clock: each frame first lets the requests made before it finish,
        // so an answer from the local server arrives on the next frame.
        internal static void AwaitInFlight()
        {
            Task[] pending;
            lock (inFlight) { pending = inFlight.ToArray(); inFlight.Clear(); }
            if (pending.Length > 0) Task.WaitAll(pending, 35000);
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        public override bool keepWaiting { get { return !m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

        /// <summary>
        /// Does nothing here, so a request already started runs to its end; Unity's Dispose aborts
        /// a download still in progress.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Unity requests the URL as given. Here an absolute URL whose host is not loopback goes to
        /// the GAME_SERVER base with the same path and query. A URL that does not parse as absolute
        /// passes unchanged. With GAME_SERVER unset or empty the result is null, which Fetch turns
        /// into the error "no network".
        /// </summary>
        internal static string Rewrite(string url)
        {
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u)) return url;
            if (u.IsLoopback) return url;
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) return null;
            return server.TrimEnd('/') + u.PathAndQuery;
        }

        void Fetch(string url, byte[] post)
        {
            try
            {
                var target = Rewrite(url);
                if (target == null) { m_Error = "no network"; return; }
                var req = (HttpWebRequest)WebRequest.Create(target);
                req.Timeout = 30000;
                req.Proxy = null;
                req.ServicePoint.Expect100Continue = false;
                req.ServicePoint.ConnectionLimit = 16;
                if (post != null)
                {
                    req.Method = "POST";
                    req.ContentType = "application/x-www-form-urlencoded";
                    req.ContentLength = post.Length;
                    using (var s = req.GetRequestStream()) s.Write(post, 0, post.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e)
                {
                    resp = e.Response as HttpWebResponse;
                    if (resp == null) { m_Error = e.Message; return; }
                    m_Error = (int)resp.StatusCode + " " + resp.StatusDescription;
                }
                using (resp)
                using (var s = resp.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    m_Bytes = ms.ToArray();
                }
            }
            catch (Exception e) { m_Error = e.Message; }
            finally { m_Done = true; }
        }
    }
}
