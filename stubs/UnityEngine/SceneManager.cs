// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes come from the host's table (EngineHost.RegisterScene); loads happen on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>
    /// This Scene holds only name and buildIndex, unlike Unity's, which also has path, isLoaded and
    /// GetRootGameObjects.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; private set; }
        public int buildIndex { get; private set; }
    }

    public static class SceneManager
    {
        internal sealed class Entry { public int index; public string name; public Action build; }
        sealed class Pending { public Entry scene; public LoadSceneMode mode; public AsyncOperation op; }

        static readonly Dictionary<int, Entry> table = new Dictionary<int, Entry>();
        static readonly List<Pending> pending = new List<Pending>();
        static Scene active = new Scene(null, -1);

        internal static void Register(int buildIndex, string name, Action build)
        {
            table[buildIndex] = new Entry { index = buildIndex, name = name, build = build };
        }

        internal static void ClearTable() { table.Clear(); pending.Clear(); active = new Scene(null, -1); }

        internal static Entry Lookup(int index) { Entry e; return table.TryGetValue(index, out e) ? e : null; }

        internal static Entry Lookup(string name)
        {
            foreach (var e in table.Values)
                if (e.name == name || name.EndsWith("/" + e.name + ".unity") || name == e.name + ".unity") return e;
            return null;
        }

        /// <summary>
        /// Before any Single load this returns a scene with a null name and build index -1, whereas
        /// Unity always reports a loaded scene.
        /// </summary>
        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Lookup(sceneBuildIndex), "#" + sceneBuildIndex, mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Lookup(sceneName), sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(Lookup(sceneBuildIndex), "#" + sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(Lookup(sceneName), sceneName, mode); }

        static AsyncOperation Queue(Entry scene, string what, LoadSceneMode mode)
        {
            if (scene == null)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new Pending { scene = scene, mode = mode, op = op });
            return op;
        }

        // Called at the start of each frame: loads every scene queued before it whose activation is allowed.
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.op.allowSceneActivation) { p.op.m_Progress = 0.9f; continue; }
                pending.Remove(p);
                Load(p.scene, p.mode);
                p.op.m_Progress = 1f;
                p.op.m_Done = true;
            }
        }

        static void Load(Entry scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineHost.objects.ToArray())
                    if (!go.m_Destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) EngineHost.DestroyNow(go);
                active = new Scene(scene.name, scene.index);
            }
            int before = EngineHost.objects.Count;
            EngineHost.suspend++;
            try { if (scene.build != null) scene.build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EngineHost.suspend--; }
            var created = EngineHost.objects.GetRange(before, EngineHost.objects.Count - before);
            foreach (var go in created)
                if (!go.m_Destroyed && go.transform.parent == null) EngineHost.Activate(go);
        }
    }
}
