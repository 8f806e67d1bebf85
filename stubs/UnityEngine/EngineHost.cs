// Stand-in for the Unity player itself (UnityEngine): object registry, lifecycle messages, the frame loop, scene table and destroy queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int suspend, assetMode;
        static int mainThreadId;
        static string persistentDataPath, resourcesRoot;
        static double fixedAccumulator;
        static bool focused;
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();

        public static event Action FixedStepHooks;

        internal static bool IsMainThread
        {
            get { return mainThreadId == 0 || Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        static void MarkMainThread() { if (mainThreadId == 0) mainThreadId = Thread.CurrentThread.ManagedThreadId; }

        // Null until set; Application.persistentDataPath then falls back to a folder next to the exe.
        public static string PersistentDataPath
        {
            get { return persistentDataPath; }
            set { persistentDataPath = value; PlayerPrefs.Unload(); }
        }

        internal static string DataFolder
        {
            get
            {
                var path = persistentDataPath ?? Path.Combine(ExeFolder, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The folder of the start program or of the tests (the domain's base folder is the test runner's own when
        // it runs the tests without a domain of their own).
        internal static string ExeFolder { get { return Path.GetDirectoryName(typeof(EngineHost).Assembly.Location); } }

        public static string ResourcesRoot
        {
            get
            {
                if (resourcesRoot == null)
                {
                    for (var d = new DirectoryInfo(ExeFolder); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) { resourcesRoot = Path.Combine(d.FullName, "Resources"); break; }
                }
                return resourcesRoot;
            }
            set { resourcesRoot = value; Resources.ClearCache(); }
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            MarkMainThread();
            SceneManager.Register(buildIndex, name, build);
        }

        public static void ClearScenes() { SceneManager.ClearTable(); }

        public static void Frame()
        {
            MarkMainThread();
            WWW.AwaitInFlight();
            Time.m_FrameCount++;
            // Every frame advances by the fixed Time.FrameStep here, whatever real time passed; in
            // Unity deltaTime follows the measured frame time.
            Time.m_UnscaledDelta = Time.FrameStep;
            Time.m_DeltaTime = Time.FrameStep * Time.timeScale;
            Time.m_UnscaledTime += Time.FrameStep;
            Time.m_Time += Time.m_DeltaTime;

            SceneManager.ProcessPending();
            CallAll(null);

            fixedAccumulator += Time.m_DeltaTime;
            // No cap limits how many fixed steps one frame may run, unlike Unity, where
            // Time.maximumDeltaTime bounds the time one frame can add.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.m_FixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate");
                    Physics2D.Step();
                    var hooks = FixedStepHooks;
                    if (hooks != null) hooks();
                    Coroutines.fixedCount++;
                    Coroutines.Run(4);
                }
                finally { Time.inFixedStep = false; }
            }

            CallAll("Update");
            Coroutines.Run(0);
            Invokes.Run();
            CallAll("LateUpdate");
            if (!focused) { focused = true; SendToActive("OnApplicationFocus", true); }
            Coroutines.inEndOfFrame = true;
            try { Coroutines.Run(3); }
            finally { Coroutines.inEndOfFrame = false; }
            ProcessDestroyQueue();
            objects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent and PlayerPrefs saved here; Unity, on quitting, also
            // tears down the scene, calling OnDisable and OnDestroy on live scripts.
            SendToActive("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        // The app goes to the background (true) or comes back (false), as Android's pause and focus.
        public static void Pause(bool paused)
        {
            SendToActive("OnApplicationPause", paused);
            SendToActive("OnApplicationFocus", !paused);
            focused = !paused;
        }

        static void SendToActive(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    if (arg == null) Messages.Invoke(mb, message); else Messages.Invoke(mb, message, arg);
                }
        }

        public static void Reset()
        {
            WWW.AwaitInFlight();   // a request sent in the last frame reaches the server before the next test starts
            suspend = 0; assetMode = 0;
            // OnDisable/OnDestroy handlers may make new objects: a few passes, then the rest go without messages.
            for (int pass = 0; pass < 3; pass++)
                foreach (var go in objects.ToArray())
                    if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            foreach (var go in objects)
            {
                foreach (var c in go.components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.ClearTable();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Time.Reset();
            Input.Reset();   // a key pressed in one test must not fire again when the frame count restarts
            fixedAccumulator = 0;
            focused = false;
        }

        public static GameObject Find(string nameOrPath)
        {
            foreach (var go in FindAll(nameOrPath)) return go;
            return null;
        }

        // The active objects with that name or path (a rooted path starts with '/'), in the order they were made.
        public static IEnumerable<GameObject> FindAll(string nameOrPath)
        {
            var parts = nameOrPath.TrimStart('/').Split('/');
            bool rooted = nameOrPath.StartsWith("/");
            foreach (var go in objects)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && (!rooted || t.parent == null)) yield return go;
            }
        }

        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (var go in objects) if (!go.m_Destroyed) list.Add(go);
                return list;
            }
        }

        // The scene table's way to say a serialized field refers to a prefab, not a scene object: the object leaves
        // the scene (detached, no messages, not found) and stays a template that Instantiate copies into the scene.
        public static GameObject MakePrefab(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            if (go.activeInHierarchy) Deactivate(go);
            go.transform.DetachQuiet();
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
            {
                g.isAsset = true;
                objects.Remove(g);
                foreach (var c in g.components) { var mb = c as MonoBehaviour; if (mb != null) behaviours.Remove(mb); }
            }
            return go;
        }

        // ---- registry and lifecycle ----

        internal static void Register(GameObject go)
        {
            if (assetMode > 0) go.isAsset = true;
            else objects.Add(go);
        }

        internal static Component AddComponent(GameObject go, Type type, int depth, bool fill)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: cannot add " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && go.GetComponent(rt) == null) AddComponent(go, rt, depth, fill);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && !go.isAsset) behaviours.Add(mb);
            if (fill)
            {
                suspend++;
                try { Cloner.FillSceneReferences(c, depth); }
                finally { suspend--; }
            }
            Activate(go);
            return c;
        }

        internal static void RegisterClonedBehaviour(MonoBehaviour mb) { if (!mb.gameObject.isAsset) behaviours.Add(mb); }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (suspend > 0 || go.isAsset || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) AwakeEnable(mb);
                if (!go.activeInHierarchy) return;
            }
            foreach (var t in go.transform.children.ToArray()) Activate(t.gameObject);
        }

        static void AwakeEnable(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Messages.Invoke(mb, "Awake"); }
            if (mb.enabled && !mb.enabledState && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledState = true;
                Messages.Invoke(mb, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Coroutines.StopAll(mb);
                if (mb.enabledState) { mb.enabledState = false; Messages.Invoke(mb, "OnDisable"); }
            }
            foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || suspend > 0 || mb.gameObject == null || mb.gameObject.isAsset) return;
            if (mb.enabled) AwakeEnable(mb);
            else if (mb.enabledState) { mb.enabledState = false; Messages.Invoke(mb, "OnDisable"); }
        }

        static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.started || !mb.enabledState) return;
            mb.started = true;
            Messages.Invoke(mb, "Start");
        }

        static void CallAll(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.enabledState) continue;
                EnsureStarted(mb);
                if (message == null || mb.m_Destroyed || !mb.enabledState) continue;
                var m = Messages.Find(mb.GetType(), message, 0);
                if (m != null) Messages.Call(mb, m, new object[0]);
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool firstOnly)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.m_Time + t : double.MinValue));
        }

        static void ProcessDestroyQueue()
        {
            var due = destroyQueue.FindAll(p => p.Value <= Time.m_Time + 1e-6);
            destroyQueue.RemoveAll(p => p.Value <= Time.m_Time + 1e-6);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            var go = o as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            var c = o as Component;
            if (c != null)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb);
                    if (mb.enabledState) { mb.enabledState = false; Messages.Invoke(mb, "OnDisable"); }
                    if (mb.awoken) Messages.Invoke(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                if (c.gameObject != null) c.gameObject.components.Remove(c);
                return;
            }
            if (o is ScriptableObject) { Messages.Invoke(o, "OnDisable"); Messages.Invoke(o, "OnDestroy"); }
            o.m_Destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var t in go.transform.children) Collect(t.gameObject, into);
        }

        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb);
                    if (mb.enabledState) { mb.enabledState = false; Messages.Invoke(mb, "OnDisable"); }
                }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && mb.awoken) Messages.Invoke(mb, "OnDestroy");
                }
            root.transform.DetachQuiet();
            foreach (var g in all)
            {
                foreach (var c in g.components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }
    }

    public static partial class Physics2D
    {
        static partial void StepOverlaps();
        internal static void Step() { StepOverlaps(); }
    }
}
