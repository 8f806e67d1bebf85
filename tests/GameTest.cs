using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    // Base of the tests: a fresh engine, an empty save folder, the repository's Resources and the server stand-in.
    public abstract class GameTest : IDisposable {
        static StandIn.GameServer server;
        protected readonly List<string> Errors = new List<string>();
        protected readonly List<string> Log = new List<string>();   // the game's own log lines
        readonly string folder;

        protected GameTest() {
            EngineHost.Reset();
            folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EngineHost.PersistentDataPath = folder;
            EngineHost.ResourcesRoot = RepoPath("Resources");
            // each test starts as a new process would: the loaders' statics empty, the analytics sender on this folder
            FreshProcess.Forget();
            typeof(AWSSDK.AWSKinesisFirehose.AwsKinesisFirehose).GetField("PERSISTENT_DATA_PATH", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, folder);
            if (server == null) {
                // the server's data file of this test run
                string data = Path.Combine(Path.GetTempPath(), "gametest-server-" + Guid.NewGuid().ToString("N") + ".json");
                Environment.SetEnvironmentVariable("GAME_SERVER_DATA", data);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(data);
                server = StandIn.GameServer.Start();
                Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
                Environment.SetEnvironmentVariable("GAME_TIME_SERVER", server.TimeServer);
            }
            Application.logMessageReceived += Collect;
        }

        // a folder of the repository, found from this file's place at build time
        protected static string RepoPath(string name, [CallerFilePath] string self = "") {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(self)), name);
        }

        void Collect(string message, string stack, LogType type) {
            Log.Add(message);
            if (type == LogType.Exception) Errors.Add(message);
        }

        // Starts the game as the start command does: the host's scene table, scene 0, then frames.
        protected void StartGame(float seconds) {
            Host.Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            // frames at a device's pace until the time server answered (on a network it does while the game loads)
            FreshProcess.RunUntil(() => RC.NTP.IsOk, 1);
            EngineHost.Run(seconds);
        }

        protected static T Find<T>() where T : UnityEngine.Object {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public virtual void Dispose() {
            Application.logMessageReceived -= Collect;
            EngineHost.Reset();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
