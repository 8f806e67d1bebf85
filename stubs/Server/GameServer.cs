// Stand-in for the game's servers (profile sync, tournament, Halloween leaderboard, jackpot/bigfoot events, ticker,
// coupons, remote config) and the time server: one small HTTP server on 127.0.0.1 that routes by path only and answers
// the fields the code reads, and an SNTP responder on UDP (TimeServer). Profiles and results are kept in a file that
// every start shares, GAME_SERVER_DATA (default ~/.rover-game-server.json), read at start and written on each change.
// Its clock (the tournament day, the time answered) is the machine's, or starts at the ISO date-time in GAME_CLOCK
// when the setting is first seen (read at each use, so a changed setting restarts it) and runs on from there. The
// remote config is stubs/Server/remote_config.txt, served XOR-encoded with the code's key (the download decodes it
// with RC.Crypt.CryptUtils.DecryptString).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class GameServer
    {
        const ulong ConfigXorKey = 0xDEADBEEFL;
        const string ConfigFile = "remote_config.txt";

        static readonly Dictionary<string, string> Coupons = new Dictionary<string, string>
        {
            { "ROVER500", "{\"coins\":500}" },
        };

        sealed class Entry
        {
            public string Id, Name, Rover;
            public int Result;
            public long Order;
        }

        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Bound to a free loopback port instead of the usual SNTP port 123, so a client must be
        /// pointed at TimeServer.
        /// </summary>
        readonly UdpClient timeListener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly object gate = new object();
        [JsonProperty] readonly Dictionary<string, JObject> profiles = new Dictionary<string, JObject>();
        [JsonProperty] readonly Dictionary<int, Dictionary<string, Entry>> tournaments = new Dictionary<int, Dictionary<string, Entry>>();
        [JsonProperty] readonly Dictionary<string, Entry> halloween = new Dictionary<string, Entry>();
        [JsonProperty] readonly List<string> events = new List<string>();
        string clockSetting;
        DateTime? clockStart;
        Stopwatch sinceClockStart;
        readonly string configPath;
        readonly string dataPath;
        [JsonProperty] ulong nextSyncId = 1;
        [JsonProperty] long order;

        public string Url { get; private set; }

        // host:port of the SNTP responder
        public string TimeServer { get; private set; }

        GameServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            TimeServer = "127.0.0.1:" + ((IPEndPoint)timeListener.Client.LocalEndPoint).Port;
            configPath = FindConfig();
            dataPath = Environment.GetEnvironmentVariable("GAME_SERVER_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rover-game-server.json");
            if (File.Exists(dataPath)) JsonConvert.PopulateObject(File.ReadAllText(dataPath), this);
        }

        public static GameServer Start(int port = 0)
        {
            var server = new GameServer(port);
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true, Name = "GameServer" }.Start();
            new Thread(server.TimeLoop) { IsBackground = true, Name = "TimeServer" }.Start();
            return server;
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            timeListener.Close();
        }

        void Save()
        {
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(this));
        }

        static string FindConfig()
        {
            foreach (string start in new[] { UnityEngine.EngineHost.ExeFolder, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "stubs", "Server", ConfigFile);
                    if (File.Exists(path)) return path;
                }
            }
            return null;
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        // SNTP (RFC 4330): a 48-byte request; the answer is a server packet (version 3, mode 4, stratum 1) whose
        // originate timestamp is the request's transmit one and whose receive and transmit timestamps are the clock's.
        void TimeLoop()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] request;
                try { request = timeListener.Receive(ref from); }
                catch (Exception) { return; }
                if (request.Length < 48) continue;
                var answer = new byte[48];
                // Leap indicator 0, version 3, mode 4. A real SNTP server also fills root delay,
                // root dispersion and, at stratum 1, a reference identifier in bytes 4 to 15,
                // which this stub leaves zero.
                answer[0] = 0x1C;
                answer[1] = 1;
                Array.Copy(request, 40, answer, 24, 8);
                DateTime now;
                // The answered time comes from Now(), so it follows GAME_CLOCK when that is set,
                // not true UTC as a real time server's would.
                lock (gate) now = Now();
                ulong ticks = (ulong)(now - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
                ulong stamp = (ticks / TimeSpan.TicksPerSecond << 32) | ((ticks % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond);
                // The receive and transmit timestamps (bytes 32 and 40) get the same value, and
                // the reference timestamp (bytes 16 to 23) stays zero. A real server stamps
                // receipt and sending separately and gives its last clock update there, so a
                // client here sees zero server processing time.
                for (int i = 0; i < 8; i++) answer[32 + i] = answer[40 + i] = (byte)(stamp >> (56 - 8 * i));
                try { timeListener.Send(answer, answer.Length, from); }
                catch (Exception) { return; }
            }
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            string type = "application/json";
            byte[] body;
            try
            {
                Dictionary<string, string> fields = ReadFields(context.Request);
                lock (gate) body = Route(context.Request.Url.AbsolutePath, fields, ref status, ref type);
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(Error(e.Message));
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        byte[] Route(string path, Dictionary<string, string> f, ref int status, ref string type)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length == 2 && parts[0] == "coupon") return Json(Coupon(Uri.UnescapeDataString(parts[1])));
            if (path.EndsWith(".android"))
            {
                if (configPath == null) { status = 500; return Json(Error("remote config file not found")); }
                type = "application/octet-stream";
                return Xor(File.ReadAllBytes(configPath), ConfigXorKey);
            }
            string reply = null;
            if (parts.Length == 2 && parts[0] == "android")
            {
                switch (parts[1])
                {
                    case "profile_check": reply = ProfileCheck(f); break;
                    case "profile_sync": reply = ProfileSync(f, ref status); break;
                    case "profile_merge": reply = ProfileMerge(f, ref status); break;
                    case "tournament": reply = Tournament(f); break;
                    case "tournament_result": reply = TournamentResult(f); break;
                    case "jackpot":
                    case "bigfoot": reply = Event(parts[1], f); break;
                    case "ticker_json": reply = Ticker(); break;
                    case "halloween_event": reply = Halloween(f); break;
                    case "halloween_event_result": reply = HalloweenResult(f); break;
                }
            }
            if (reply == null) { status = 404; reply = Error("not found: " + path); }
            return Json(reply);
        }

        // ---- sync ----

        string ProfileCheck(Dictionary<string, string> f)
        {
            JObject stored;
            bool upToDate = !profiles.TryGetValue(Get(f, "user_id"), out stored)
                || (string)stored["service_lastSyncId"] == Get(f, "last_sync_id");
            return new JObject { { "status", upToDate ? "sync" : "merge" } }.ToString(Formatting.None);
        }

        string ProfileSync(Dictionary<string, string> f, ref int status)
        {
            JObject profile = ParseProfile(Get(f, "profile"));
            string user = profile == null ? "" : (string)profile["service_GCUserID"] ?? "";
            if (user.Length == 0) { status = 400; return Error("profile without service_GCUserID"); }
            string data = Store(user, profile, Get(f, "device_id"));
            return new JObject { { "last_sync_id", profile["service_lastSyncId"] }, { "last_sync_data", data } }.ToString(Formatting.None);
        }

        string ProfileMerge(Dictionary<string, string> f, ref int status)
        {
            JObject profile = ParseProfile(Get(f, "profile"));
            string user = Get(f, "user_id");
            if (profile == null || user.Length == 0) { status = 400; return Error("profile or user_id missing"); }
            JObject stored;
            JObject merged = profiles.TryGetValue(user, out stored) ? (JObject)Merge("", stored, profile) : profile;
            merged["service_GCUserID"] = user;
            Store(user, merged, Get(f, "device_id"));
            return new JObject { { "profile", merged.ToString(Formatting.None) } }.ToString(Formatting.None);
        }

        string Store(string user, JObject profile, string device)
        {
            string data = device + "_" + Unix(Now());
            profile["service_lastSyncId"] = nextSyncId++;
            profile["service_lastSyncData"] = data;
            profiles[user] = profile;
            Save();
            return data;
        }

        static JObject ParseProfile(string json)
        {
            try { return JObject.Parse(json); } catch (JsonException) { return null; }
        }

        // Key prefixes of the profile say how two copies combine: repold_ keeps the server's, service_/unique_ take the
        // device's (an empty unique_ list keeps the server's), set_ lists are united, other numbers (repmax_, acc_, ...)
        // keep the larger, maps merge key by key.
        static JToken Merge(string key, JToken old, JToken now)
        {
            if (old == null || old.Type == JTokenType.Null) return now == null ? null : now.DeepClone();
            if (now == null || now.Type == JTokenType.Null) return old.DeepClone();
            if (key.StartsWith("repold_") || (key.StartsWith("unique_") && now is JArray && !now.HasValues)) return old.DeepClone();
            if (key.StartsWith("service_") || key.StartsWith("unique_")) return now.DeepClone();
            if (old is JObject && now is JObject)
            {
                var result = new JObject();
                foreach (JProperty p in ((JObject)old).Properties()) result[p.Name] = Merge(p.Name, p.Value, now[p.Name]);
                foreach (JProperty p in ((JObject)now).Properties()) if (result[p.Name] == null) result[p.Name] = p.Value.DeepClone();
                return result;
            }
            if (old is JArray && now is JArray)
            {
                var a = (JArray)old; var b = (JArray)now;
                var result = new JArray();
                if (key.StartsWith("set_"))
                {
                    foreach (JToken t in a.Concat(b)) if (!result.Any(r => JToken.DeepEquals(r, t))) result.Add(t.DeepClone());
                }
                else
                {
                    for (int i = 0; i < Math.Max(a.Count, b.Count); i++) result.Add(Merge(key, i < a.Count ? a[i] : null, i < b.Count ? b[i] : null));
                }
                return result;
            }
            if (IsNumber(old) && IsNumber(now)) return ((double)old > (double)now ? old : now).DeepClone();
            return now.DeepClone();
        }

        static bool IsNumber(JToken t) { return t.Type == JTokenType.Integer || t.Type == JTokenType.Float; }

        // ---- tournament ----

        string Tournament(Dictionary<string, string> f)
        {
            DateTime now = Now();
            int seed = Seed(now);
            List<Entry> ranked = Ranked(Results(seed).Values);
            var reply = new JObject
            {
                { "current_time", Unix(now) },
                { "end_tournament_time", Unix(now.Date.AddDays(1)) },
                { "tournament_int_seed", seed },
                { "top", new JArray(ranked.Take(10).Select(e => Row(e))) },
            };
            AddNeighbours(reply, ranked, Get(f, "gc_id"), true);
            Entry winner = Ranked(Results(Seed(now.AddDays(-1))).Values).FirstOrDefault();
            reply["yesterday_winner"] = winner == null ? JValue.CreateNull()
                : (JToken)new JObject { { "name", winner.Name }, { "result", winner.Result }, { "rover", winner.Rover ?? "" } };
            return reply.ToString(Formatting.None);
        }

        string TournamentResult(Dictionary<string, string> f)
        {
            int seed;
            if (!int.TryParse(Get(f, "tournament_int_seed"), out seed)) seed = Seed(Now());
            Entry e = Submit(Results(seed), f, true);
            return new JObject { { "status", "ok" }, { "result", e.Result } }.ToString(Formatting.None);
        }

        Dictionary<string, Entry> Results(int seed)
        {
            Dictionary<string, Entry> results;
            if (!tournaments.TryGetValue(seed, out results)) tournaments[seed] = results = new Dictionary<string, Entry>();
            return results;
        }

        // ---- Halloween leaderboard ----

        string Halloween(Dictionary<string, string> f)
        {
            List<Entry> ranked = Ranked(halloween.Values);
            var reply = new JObject { { "top", new JArray(ranked.Take(10).Select(e => Row(e))) } };
            AddNeighbours(reply, ranked, Get(f, "gc_id"), false);
            return reply.ToString(Formatting.None);
        }

        string HalloweenResult(Dictionary<string, string> f)
        {
            Entry e = Submit(halloween, f, false);
            return new JObject { { "status", "ok" }, { "result", e.Result } }.ToString(Formatting.None);
        }

        // ---- shared ranking ----

        Entry Submit(Dictionary<string, Entry> table, Dictionary<string, string> f, bool keepBest)
        {
            string id = Get(f, "gc_id");
            if (id.Length == 0) id = Get(f, "user_id");
            int result;
            int.TryParse(Get(f, "result"), out result);
            Entry e;
            if (!table.TryGetValue(id, out e)) table[id] = e = new Entry { Id = id, Result = int.MinValue };
            if (!keepBest || result > e.Result)
            {
                e.Result = result;
                e.Order = order++;
                e.Rover = Get(f, "rover");
            }
            e.Name = Get(f, "name");
            Save();
            return e;
        }

        static List<Entry> Ranked(IEnumerable<Entry> entries)
        {
            return entries.OrderByDescending(e => e.Result).ThenBy(e => e.Order).ToList();
        }

        static JObject Row(Entry e) { return new JObject { { "name", e.Name }, { "result", e.Result } }; }

        // position_down is the place just above the player (position - 1), position_up the one just below, as the
        // leaderboards lay them out. The tournament reads the player's position as a string, the Halloween one as a number.
        static void AddNeighbours(JObject reply, List<Entry> ranked, string id, bool positionAsString)
        {
            int i = id.Length == 0 ? -1 : ranked.FindIndex(e => e.Id == id);
            JToken my = JValue.CreateNull(), up = JValue.CreateNull(), down = JValue.CreateNull();
            if (i >= 0)
            {
                JObject row = Row(ranked[i]);
                row.AddFirst(new JProperty("position", positionAsString ? (JToken)(i + 1).ToString() : i + 1));
                my = row;
                if (i > 0) down = Row(ranked[i - 1]);
                if (i + 1 < ranked.Count) up = Row(ranked[i + 1]);
            }
            reply["position_my"] = my;
            reply["position_up"] = up;
            reply["position_down"] = down;
        }

        // ---- other endpoints ----

        string Event(string name, Dictionary<string, string> f)
        {
            events.Add(name + ":" + Get(f, "user_id"));
            Save();
            return new JObject { { "status", "ok" }, { "count", events.Count(e => e.StartsWith(name + ":")) } }.ToString(Formatting.None);
        }

        string Ticker()
        {
            Entry leader = Ranked(Results(Seed(Now())).Values).FirstOrDefault();
            string text = leader == null ? "A new tournament starts every day!" : "Tournament leader: " + leader.Name + " " + leader.Result + "M";
            return new JObject { { "ticker", text } }.ToString(Formatting.None);
        }

        static string Coupon(string id)
        {
            string reward;
            if (Coupons.TryGetValue(id, out reward))
                return new JObject { { "status", 0 }, { "coupon", JObject.Parse(reward) } }.ToString(Formatting.None);
            return new JObject { { "status", 1 }, { "coupon", new JObject() }, { "message", "Unknown coupon" } }.ToString(Formatting.None);
        }

        // ---- helpers ----

        // The config format (as RC.Crypt.CryptUtils decodes it): byte i XORed with key byte i % n, the key's bytes taken
        // from the least significant up to the highest non-zero one (0xDEADBEEF: EF BE AD DE).
        static byte[] Xor(byte[] data, ulong key)
        {
            int n = 1;
            for (int i = 1; i < 8; i++) if ((key >> (8 * i)) != 0) n = i + 1;
            var k = new byte[n];
            for (int i = 0; i < n; i++) k[i] = (byte)(key >> (8 * i));
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) result[i] = (byte)(data[i] ^ k[i % k.Length]);
            return result;
        }

        DateTime Now()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_CLOCK");
            if (setting != clockSetting || sinceClockStart == null)
            {
                clockSetting = setting;
                clockStart = string.IsNullOrEmpty(setting) ? (DateTime?)null : DateTime.Parse(setting, CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                sinceClockStart = Stopwatch.StartNew();
            }
            return clockStart.HasValue ? clockStart.Value + sinceClockStart.Elapsed : DateTime.UtcNow;
        }

        static int Seed(DateTime day) { return day.Year * 10000 + day.Month * 100 + day.Day; }

        static long Unix(DateTime utc) { return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

        static string Get(Dictionary<string, string> f, string key) { string v; return f.TryGetValue(key, out v) && v != null ? v : ""; }

        static string Error(string message) { return new JObject { { "error", message } }.ToString(Formatting.None); }

        static byte[] Json(string text) { return Encoding.UTF8.GetBytes(text); }

        static Dictionary<string, string> ReadFields(HttpListenerRequest request)
        {
            var fields = new Dictionary<string, string>();
            AddEncoded(fields, request.Url.Query.TrimStart('?'));
            if (!request.HasEntityBody) return fields;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            if (body.TrimStart().StartsWith("{"))
            {
                try { foreach (JProperty p in JObject.Parse(body).Properties()) fields[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None); }
                catch (JsonException) { }
            }
            else AddEncoded(fields, body);
            return fields;
        }

        static void AddEncoded(Dictionary<string, string> fields, string encoded)
        {
            foreach (string pair in encoded.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
        }
    }
}
