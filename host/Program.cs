// The start: does the Unity player's part. Starts the game-server stand-in, registers the scene table,
// loads scene 0 and runs the player loop; typed commands on standard input stand in for the touch screen.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var server = Start();
            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            try {
                while (true) {
                    string line;
                    if (lines.IsCompleted) { EngineHost.Quit(); break; }
                    if (lines.TryTake(out line, 16)) {
                        if (!Command(line)) break;
                    } else {
                        EngineHost.Frame();
                    }
                }
            } finally { server.Stop(); }
            return 0;
        }

        // Starts the server stand-in, points the game's hosts and time server at it, sets the save and Resources folders, loads scene 0.
        public static StandIn.GameServer Start() {
            var server = StandIn.GameServer.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
            Environment.SetEnvironmentVariable("GAME_TIME_SERVER", server.TimeServer);
            if (EngineHost.PersistentDataPath == null)
                EngineHost.PersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".rover-game");
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            EngineHost.Frame();
            return server;
        }

        // Runs one typed command; false when the game quits.
        public static bool Command(string line) {
            var a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return true;
            switch (a[0]) {
                case "tap": {
                    var item = FindActive(string.Join(" ", a.Skip(1)));
                    var ui = item == null ? null : item.GetComponent<tk2dUIItem>();
                    if (ui == null) Console.WriteLine("no active UI item " + string.Join(" ", a.Skip(1))); else ui.SimulateTap();
                    EngineHost.Frame();
                    break;
                }
                case "key":
                    Input.SimulateKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                    EngineHost.Frame(); EngineHost.Frame();
                    break;
                case "wait":
                    EngineHost.Run(float.Parse(a[1], CultureInfo.InvariantCulture));
                    break;
                case "move": {
                    var go = FindActive(a[1]);
                    if (go == null) Console.WriteLine("no active object " + a[1]);
                    else go.transform.position = new Vector3(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture), go.transform.position.z);
                    EngineHost.Frame();
                    break;
                }
                case "screen": Console.WriteLine(Screen()); break;
                case "quit": EngineHost.Quit(); return false;
                default: Console.WriteLine("commands: tap NAME | key NAME | wait SECONDS | move NAME X Y | screen | quit"); break;
            }
            return true;
        }

        static GameObject FindActive(string name) {
            var go = EngineHost.Find(name);
            if (go != null) return go;
            // a name shared by several objects: the one that holds a UI item first; a line break in a name is typed as a space
            var all = EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy && o.name.Replace('\n', ' ') == name).ToList();
            return all.FirstOrDefault(o => o.GetComponent<tk2dUIItem>() != null) ?? all.FirstOrDefault();
        }

        // The open splashes, the current menu page and the text of every active text mesh.
        public static string Screen() {
            var sb = new System.Text.StringBuilder();
            var active = EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy).ToList();
            sb.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            sb.AppendLine("splashes: " + string.Join(", ", active.Where(o => o.GetComponents<MonoBehaviour>().Any(c => IsA(c, "SplashBase") || IsA(c, "BaseWindow"))).Select(o => o.name)));
            sb.AppendLine("page: " + string.Join(", ", active.Where(o => o.GetComponents<MonoBehaviour>().Any(c => IsA(c, "Page"))).Select(o => o.name)));
            foreach (var t in active.SelectMany(o => o.GetComponents<tk2dTextMesh>()))
                if (!string.IsNullOrEmpty(t.text)) sb.AppendLine("  [" + t.gameObject.name + "] " + t.text.Replace("\n", " "));
            return sb.ToString().TrimEnd();
        }

        static bool IsA(object c, string typeName) {
            for (var t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true;
            return false;
        }
    }
}
