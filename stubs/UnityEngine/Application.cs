// Stand-in for Unity's Application and SystemInfo (UnityEngine): paths, platform, log events, the scene table check, quit.
using System;
using System.Threading;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Chinese = 6, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback LogReceived, LogReceivedThreaded;
        static readonly object gate = new object();

        public static event LogCallback logMessageReceived
        {
            add { lock (gate) LogReceived += value; }
            remove { lock (gate) LogReceived -= value; }
        }

        public static event LogCallback logMessageReceivedThreaded
        {
            add { lock (gate) LogReceivedThreaded += value; }
            remove { lock (gate) LogReceivedThreaded -= value; }
        }

        public static string persistentDataPath { get { return EngineHost.DataFolder; } }
        /// <summary>
        /// These are fixed values whatever the machine. Unity reports the platform actually
        /// running, the version, product name and identifier from the project settings, and the
        /// operating system's language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "Rover Game"; } }
        public static string bundleIdentifier { get { return "com.standin.rovergame"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.Lookup(levelName) != null; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return SceneManagement.SceneManager.Lookup(levelIndex) != null; }

        /// <summary>
        /// This only logs. Unity hands the URL to the system so that it opens in the browser or a
        /// matching handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.Quit();
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                {
                    var hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
    }
}
