// Plain stand-in for the Unity player loop, written from this project's calls: the host runs it
// one frame at a time (Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/OnDestroy,
// coroutines, Invoke, Destroy at the end of the frame, Instantiate's deep copy), with Time and Debug;
// OnApplicationQuit when the application quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> delayedDestroys = new List<(Object, float)>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<IEngineTick> tickers = new List<IEngineTick>();
        /// <summary>True while the host makes prefab assets: new objects then belong to no scene.</summary>
        internal static bool buildingPrefab;
        /// <summary>True while a scene is built: Awake waits until the scene is complete, as it does in Unity.</summary>
        internal static bool buildingScene;
        internal static float frameStep = 1f / 60f;
        internal static bool quitRequested;
        internal static int errorCount;
        internal static Action<LogType, string> logHandler = (t, m) => Console.WriteLine(t == LogType.Log ? m : $"[{t}] {m}");
        static float fixedAccumulator;

        internal interface IEngineTick { void Tick(float dt); }

        internal sealed class Invocation
        {
            internal readonly string method; internal float time; internal readonly float repeat;
            internal Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
        }

        internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed).ToArray();

        // ---------- lifecycle ----------

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            if (b is MonoBehaviour) Messages.Send(b, "Awake", null, false);
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) CallEnable(b);
        }

        static void CallEnable(Behaviour b)
        {
            b.enableCalled = true;
            if (b is MonoBehaviour) Messages.Send(b, "OnEnable", null, false);
            else b.OnEngineEnable();
        }

        static void CallDisable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour) Messages.Send(b, "OnDisable", null, false);
        }

        /// <summary>Awakes every component of a hierarchy that has just come alive and active.</summary>
        internal static void AwakenHierarchy(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants().ToArray())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components.ToArray()) Awaken(c);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (buildingScene) return;
            foreach (var t in go.transform.SelfAndDescendants().ToArray())
            {
                if (t.gameObject != go && !t.gameObject.activeSelf) continue;
                foreach (var c in t.gameObject.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (nowActive)
                    {
                        if (!b.awoken) Awaken(b);
                        else if (b.enabled && !b.enableCalled) CallEnable(b);
                    }
                    else
                    {
                        if (b.enabled) CallDisable(b);
                        if (b is MonoBehaviour mb) StopCoroutine(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) CallEnable(b); else CallDisable(b);
        }

        // ---------- frame ----------

        static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.awoken) yield return mb;
            }
        }

        static void RunStarts()
        {
            foreach (var mb in ActiveBehaviours().ToArray())
            {
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Messages.Send(mb, "Start", null, true);
            }
        }

        static void CallAll(string message)
        {
            foreach (var mb in ActiveBehaviours().ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed && Messages.Has(mb, message))
                    Messages.Send(mb, message, null, false);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        internal static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameStep;
            Time.unscaledTime += frameStep;
            // Real time advances by the fixed frameStep here, not by the wall clock as in Unity,
            // so realtimeSinceStartup and WaitForSecondsRealtime follow the simulated frames.
            Time.realtimeSinceStartup += frameStep;
            // Each frame lasts exactly frameStep (1/60 by default) times timeScale, whereas Unity
            // measures the real time the frame took.
            Time.deltaTime = frameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NewFrame();

            SceneManager.ProcessLoads();
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            // Unlike Unity, the catch-up has no Time.maximumDeltaTime cap: with timeScale 100 and
            // the defaults, one frame adds 100/60 ≈ 1.67 s and runs 83 fixed steps.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(c => c.waitFor is WaitForFixedUpdate);
                Time.inFixedStep = false;
            }

            RunStarts();
            CallAll("Update");
            RunInvokes();
            Resume(c => IsReadyAfterUpdate(c));
            foreach (var t in tickers.ToArray())
                if (t is Behaviour b && b.isActiveAndEnabled && b.gameObject.IsLive) t.Tick(Time.deltaTime);
            CallAll("LateUpdate");
            FMODUnity.RuntimeManager.Update(Time.unscaledDeltaTime);
            ProcessDestroys();
            GUI.labels.Clear();
            CallAll("OnGUI");
            Resume(c => c.waitFor is WaitForEndOfFrame);
        }

        /// <summary>The application quits: every live behaviour gets OnApplicationQuit, as Unity sends it.</summary>
        internal static void SendQuit()
        {
            foreach (var mb in ActiveBehaviours().ToArray()) Messages.Send(mb, "OnApplicationQuit", null, false);
        }

        static void RunInvokes()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || mb.invokes.Count == 0) continue;
                    foreach (var inv in mb.invokes.ToArray())
                    {
                        if (Time.time < inv.time || mb.destroyed || !mb.invokes.Contains(inv)) continue;
                        if (inv.repeat > 0) inv.time += inv.repeat; else mb.invokes.Remove(inv);
                        if (!go.activeInHierarchy && inv.repeat <= 0) continue;
                        Messages.Send(mb, inv.method, null, true);
                    }
                }
            }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in owner.coroutines.ToArray())
                if (which(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            running.Remove(c);
        }

        static bool IsReadyAfterUpdate(Coroutine c)
        {
            switch (c.waitFor)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until;
                case WaitForSecondsRealtime r: return Time.realtimeSinceStartup >= r.until;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                default: return true;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || c.resumedFrame == Time.frameCount && !(c.waitFor is WaitForEndOfFrame)) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                if (!ready(c)) continue;
                Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            c.resumedFrame = Time.frameCount;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime r) r.until = Time.realtimeSinceStartup + r.seconds;
                c.waitFor = y;
                if (y is Coroutine other && other.done) continue;
                return;
            }
        }

        // ---------- destroy ----------

        internal static void DestroyLater(Object obj, float t) => delayedDestroys.Add((obj, Time.time + t));

        static void ProcessDestroys()
        {
            foreach (var d in delayedDestroys.ToArray())
                if (Time.time >= d.time) { delayedDestroys.Remove(d); Object.Destroy(d.obj); }
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var t in go.transform.SelfAndDescendants().Reverse().ToArray())
                        foreach (var c in t.gameObject.components.ToArray()) TearDown(c);
                    go.transform.parent?.children.Remove(go.transform);
                    foreach (var t in go.transform.SelfAndDescendants().ToArray())
                    {
                        t.gameObject.destroyed = true;
                        foreach (var c in t.gameObject.components) c.destroyed = true;
                        objects.Remove(t.gameObject);
                    }
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component comp:
                    TearDown(comp);
                    comp.destroyed = true;
                    comp.gameObject?.components.Remove(comp);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void TearDown(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.gameObject.activeInHierarchy && b.enabled) CallDisable(b);
                if (b is MonoBehaviour mb)
                {
                    StopCoroutine(mb, x => true);
                    mb.invokes.Clear();
                    if (mb.awoken) Messages.Send(mb, "OnDestroy", null, false);
                }
            }
            c.OnRemoved();
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot, bool worldPositionStays = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serialization.CopyFields(so, copy, o => o);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyStubFields(original, copy, o => o);
                copy.name = original.name;
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcRoot, map);
            Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out var m) ? m : o;
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Transform st) { CopyStubFields(st, pair.Value, remap); continue; }
                if (!(pair.Key is Component src)) continue;
                if (src.GetType().Assembly == typeof(Object).Assembly) CopyStubFields(src, pair.Value, remap);
                else Serialization.CopyFields(src, pair.Value, remap);
                if (src is Behaviour sb) ((Behaviour)pair.Value).enabled = sb.enabled;
            }
            root.name = srcRoot.name + "(Clone)";
            var scene = parent != null ? parent.gameObject.sceneRef : SceneManager.TargetScene;
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            if (parent == null && !pos.HasValue) { root.transform.position = srcRoot.transform.position; root.transform.rotation = srcRoot.transform.rotation; }
            if (!buildingPrefab && scene.IsValid())
            {
                root.MoveToScene(scene);
                if (!buildingScene) AwakenHierarchy(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, default(Scene)) { tag = src.tag, layer = src.layer };
            if (src.transform is RectTransform) g.transform.ReplaceWith(new RectTransform());
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (!src.activeSelf) g.SetActive(false);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.AttachNew(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        /// <summary>Copies the settings of a stand-in component (collider size, rigidbody, animator data...).</summary>
        static void CopyStubFields(Object src, Object dst, Func<Object, Object> remap)
        {
            for (var t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(dst, Serialization.CloneValue(f.GetValue(src), remap, 0));
            if (src is RectTransform rs && dst is RectTransform rd)
            {
                rd.sizeDelta = rs.sizeDelta; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.pivot = rs.pivot;
            }
        }

        /// <summary>Clears every scene and all engine state, for a fresh start of the host.</summary>
        internal static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); delayedDestroys.Clear(); running.Clear(); tickers.Clear();
            fixedAccumulator = 0; quitRequested = false; errorCount = 0;
            Time.Reset();
            SceneManager.Reset();
            Physics.Reset();
            Input.Reset();
            Camera.all.Clear();
            EventSystems.EventSystem.current = null;
            FMODUnity.RuntimeManager.Reset();
            GUI.labels.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal bool done;
        internal string methodName;
        internal int resumedFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSecondsRealtime(float time) { seconds = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool ready;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : ready ? 0.9f : 0f;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        static float timeScaleValue = 1f;
        internal static bool inFixedStep;
        static float frameDelta;
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : frameDelta; internal set => frameDelta = value; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get => timeScaleValue;
            set { if (value < 0 || value > 100) throw new ArgumentException("Time.timeScale is out of range."); timeScaleValue = value; }
        }
        internal static void Reset()
        {
            timeScaleValue = 1f; frameDelta = 0; unscaledDeltaTime = 0; time = 0; unscaledTime = 0; fixedTime = 0;
            realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Engine.logHandler(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.logHandler(LogType.Warning, message?.ToString());
        public static void LogWarning(object message, Object context) => LogWarning(message);
        /// <summary>
        /// Unlike Unity, errors and exceptions also raise Engine.errorCount, which Engine.Reset
        /// sets back to zero.
        /// </summary>
        public static void LogError(object message) { Engine.errorCount++; Engine.logHandler(LogType.Error, message?.ToString()); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) { Engine.errorCount++; Engine.logHandler(LogType.Exception, e?.ToString()); }
        /// <summary>
        /// The Draw methods have empty bodies and draw nothing, whereas Unity shows these lines in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float t) { }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's per-user platform folder, the path comes from GAME_DATA_PATH or a
                // data folder under the working directory, is created on every read and uses
                // forward slashes.
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "data" : p);
                Directory.CreateDirectory(p);
                return p.Replace('\\', '/');
            }
        }
        /// <summary>
        /// dataPath gives the same folder as persistentDataPath; in Unity, dataPath is the game's
        /// own data folder.
        /// </summary>
        public static string dataPath => persistentDataPath;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This only sets Engine.quitRequested; unlike in Unity, the call itself closes nothing.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }
}
