// Plain stand-in for UnityEngine.SceneManagement, written from this project's calls. Engine scenes
// are not written: a scene's content comes from a builder the host registers for its name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.SceneObjects().Where(g => g.sceneRef.handle == h && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        /// <summary>The scenes the host builds, in build order, each with the builder that fills it.</summary>
        internal static readonly List<(string name, Action build)> buildSettings = new List<(string, Action)>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int nextHandle = 1;
        static Scene active;
        static Scene building;
        internal static readonly Scene dontDestroyScene = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };
        internal static Action<string> onSceneLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>The scene new objects go into: the one being built, else the active one.</summary>
        internal static Scene TargetScene => building.IsValid() ? building : active;

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => active;

        /// <summary>
        /// A build index out of range also throws in this stub, where Unity logs an error rather
        /// than throwing.
        /// </summary>
        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= buildSettings.Count)
                throw new ArgumentException($"Scene with build index {buildIndex} couldn't be loaded because it is not in the build settings.");
            return buildSettings[buildIndex].name;
        }

        /// <summary>
        /// An unknown name throws here; Unity instead logs an error and loads nothing, and its
        /// LoadSceneAsync then returns null.
        /// </summary>
        static void Check(string name)
        {
            if (!buildSettings.Any(b => b.name == name))
                throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
        }

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(int buildIndex) => LoadScene(NameOf(buildIndex), LoadSceneMode.Single);
        public static void LoadScene(int buildIndex, LoadSceneMode mode) => LoadScene(NameOf(buildIndex), mode);
        public static void LoadScene(string name, LoadSceneMode mode) { Check(name); pending.Add((name, mode, null)); }

        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int buildIndex) => LoadSceneAsync(NameOf(buildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            Check(name);
            var op = new AsyncOperation();
            pending.Add((name, mode, op));
            return op;
        }

        /// <summary>Called by the player loop at the start of a frame: performs the loads asked for.</summary>
        internal static void ProcessLoads()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null && !p.op.ready) { p.op.ready = true; continue; }
                if (p.op != null && !p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.name, p.mode);
                p.op?.Complete();
                // As Unity: a plain LoadScene asked after an async load is done in the same step,
                // before any Start of the async scene runs.
                if (p.mode == LoadSceneMode.Single && (p.op == null || !pending.Any(q => q.op == null))) break;
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray())
                {
                    foreach (var go in s.GetRootGameObjects()) Engine.DestroyNow(go);
                    loaded.Remove(s);
                    sceneUnloaded?.Invoke(s);
                }
            }
            var scene = new Scene { handle = nextHandle++, name = name, buildIndex = buildSettings.FindIndex(b => b.name == name) };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || !active.IsValid()) active = scene;
            onSceneLoad?.Invoke(name);
            building = scene;
            Engine.buildingScene = true;
            try { buildSettings.First(b => b.name == name).build(); }
            finally { Engine.buildingScene = false; building = default; }
            foreach (var root in scene.GetRootGameObjects()) Engine.AwakenHierarchy(root);
            sceneLoaded?.Invoke(scene, mode);
            if (old != active) activeSceneChanged?.Invoke(old, active);
        }

        /// <summary>Builds a scene's content now, for the host's start and tests.</summary>
        internal static void LoadNow(string name, LoadSceneMode mode) { Check(name); Load(name, mode); }

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); active = default; building = default;
            sceneLoaded = null; activeSceneChanged = null; sceneUnloaded = null;
        }
    }
}
