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
                    } else if (!background) {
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

        static bool background;   // in the background the player loop runs no frames

        // Runs one typed command; false when the game quits.
        public static bool Command(string line) {
            var a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return true;
            switch (a[0]) {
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
                case "tap":
                case "drag": {
                    // presses on FROM's UI item, moves the pointer over frames to TO (an object, or the point X Y) and lets go there;
                    // a tap lets go where it pressed: a click
                    bool tap = a[0] == "tap";
                    var name = tap ? string.Join(" ", a.Skip(1)) : a[1];
                    var item = FindActive(name);
                    var ui = item == null ? null : item.GetComponent<tk2dUIItem>();
                    var to = tap ? item : a.Length == 3 ? FindActive(a[2]) : null;
                    if (ui == null) Console.WriteLine("no active UI item " + name);
                    else if (a.Length == 3 && to == null) Console.WriteLine("no active object " + a[2]);
                    else {
                        Vector3 from = item.transform.position;
                        Vector3 end = to != null ? to.transform.position : new Vector3(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture), 0f);
                        Input.mousePosition = Camera.main.WorldToScreenPoint(from);
                        Input.SimulateMouseButton(true); ui.SimulateDown();
                        EngineHost.Frame();
                        for (int i = 1; !tap && i <= 10; i++) { Input.mousePosition = Camera.main.WorldToScreenPoint(Vector3.Lerp(from, end, i / 10f)); EngineHost.Frame(); }
                        Input.SimulateMouseButton(false);
                        if (tap) EngineHost.Frame();   // the click comes a frame after the release, so what it opens is not closed by that release
                        ui.SimulateUp(tap);
                        EngineHost.Frame();
                    }
                    break;
                }
                case "hold": {
                    var name = string.Join(" ", a.Skip(1).Take(a.Length - 2));
                    var item = FindActive(name);
                    var ui = item == null ? null : item.GetComponent<tk2dUIItem>();
                    if (ui == null) Console.WriteLine("no active UI item " + name);
                    else { ui.SimulateDown(); EngineHost.Run(float.Parse(a[a.Length - 1], CultureInfo.InvariantCulture)); ui.SimulateUp(true); EngineHost.Frame(); }
                    break;
                }
                case "background": background = true; EngineHost.Pause(true); break;
                case "foreground": background = false; EngineHost.Pause(false); EngineHost.Frame(); break;
                case "screen": Console.WriteLine(Screen()); break;
                case "quit": EngineHost.Quit(); return false;
                default: Console.WriteLine("commands: tap NAME[#N] | key NAME | wait SECONDS | move NAME X Y | drag NAME NAME | drag NAME X Y | hold NAME SECONDS | background | foreground | screen | quit"); break;
            }
            return true;
        }

        // The active object with that name or path; NAME#N is the N-th of several.
        static GameObject FindActive(string name) {
            int n, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash); else n = 1;
            var all = EngineHost.FindAll(name).ToList();
            if (all.Count == 0) {
                // a name shared by several objects: the ones that hold a UI item first; a line break in a name is typed as a space
                all = EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy && o.name.Replace('\n', ' ') == name)
                    .OrderBy(o => o.GetComponent<tk2dUIItem>() == null).ToList();
            }
            return all.ElementAtOrDefault(n - 1);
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
