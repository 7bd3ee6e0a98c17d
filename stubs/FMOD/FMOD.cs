// Plain stand-in for FMOD (FMOD, FMOD.Studio, FMODUnity), written from this project's calls. No sound
// is made: events, buses and VCAs keep their state (playing, paused, parameters, volume); an event
// plays for its length (1 s unless the host sets another; 0 or less plays until stopped), and the
// host is told of each event started and each global parameter set.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE = 30, ERR_EVENT_NOTFOUND = 74 }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    internal sealed class EventState
    {
        internal string path;
        internal bool playing, paused, released;
        internal float elapsed, volume = 1f, pitch = 1f;
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal Transform attachedTo;
        internal bool Paused => paused || FMODUnity.RuntimeManager.BusOf(path).EffectivePaused;
    }

    public struct EventInstance
    {
        internal EventState state;
        internal EventInstance(EventState s) { state = s; }
        /// <summary>
        /// A handle turns invalid as soon as release is called, whereas in FMOD it stays valid
        /// until the released instance has stopped and been destroyed.
        /// </summary>
        public bool isValid() => state != null && !state.released;
        RESULT Do(Action<EventState> a) { if (!isValid()) return RESULT.ERR_INVALID_HANDLE; a(state); return RESULT.OK; }

        public RESULT start() => Do(s => FMODUnity.RuntimeManager.Start(s));
        /// <summary>
        /// The stop mode is ignored, so the event stops at once, with no fade-out and no STOPPING
        /// state, even for ALLOWFADEOUT.
        /// </summary>
        public RESULT stop(STOP_MODE mode) => Do(s => s.playing = false);
        public RESULT release() => Do(s => s.released = true);
        public RESULT setPaused(bool paused) => Do(s => s.paused = paused);
        public RESULT getPaused(out bool paused) { paused = isValid() && state.paused; return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }
        public RESULT getPlaybackState(out PLAYBACK_STATE s)
        {
            // Only PLAYING or STOPPED is reported, never STARTING, STOPPING or SUSTAINING, and a
            // released state still answers OK here.
            s = state != null && state.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Do(s => s.parameters[name] = value);
        public RESULT setVolume(float volume) => Do(s => s.volume = volume);
        public RESULT getVolume(out float volume) { volume = state?.volume ?? 0f; return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }
        public RESULT setPitch(float pitch) => Do(s => s.pitch = pitch);
        /// <summary>The event path, for the host and tests.</summary>
        internal string Path => state?.path;
    }

    public struct Bus
    {
        internal string path;
        internal FMODUnity.RuntimeManager.BusState State => FMODUnity.RuntimeManager.BusStateOf(path);
        public RESULT stopAllEvents(STOP_MODE mode) { FMODUnity.RuntimeManager.StopBus(path); return RESULT.OK; }
        public RESULT setPaused(bool p) { State.paused = p; return RESULT.OK; }
        public RESULT getPaused(out bool p) { p = State.paused; return RESULT.OK; }
        public RESULT setVolume(float v) { State.volume = v; return RESULT.OK; }
        public RESULT getVolume(out float v) { v = State.volume; return RESULT.OK; }
    }

    public struct VCA
    {
        internal string path;
        public RESULT setVolume(float v) { FMODUnity.RuntimeManager.vcaVolumes[path] = v; return RESULT.OK; }
        public RESULT getVolume(out float v) { v = FMODUnity.RuntimeManager.vcaVolumes.TryGetValue(path, out var x) ? x : 1f; return RESULT.OK; }
        public RESULT getVolume(out float v, out float final) { getVolume(out v); final = v; return RESULT.OK; }
    }

    public struct System
    {
        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            FMODUnity.RuntimeManager.globalParameters[name] = value;
            FMODUnity.RuntimeManager.onParameterSet?.Invoke(name, value);
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : PropertyAttribute { }

    public enum EmitterGameEvent { None, ObjectStart, ObjectDestroy, TriggerEnter, TriggerExit, TriggerEnter2D, TriggerExit2D, CollisionEnter, CollisionExit, CollisionEnter2D, CollisionExit2D, ObjectEnable, ObjectDisable, ObjectMouseEnter, ObjectMouseExit, ObjectMouseDown, ObjectMouseUp }

    public static class RuntimeManager
    {
        internal sealed class BusState { internal bool paused, muted; internal float volume = 1f; internal BusState parent; internal bool EffectivePaused => paused || parent != null && parent.EffectivePaused; }

        static readonly List<EventState> live = new List<EventState>();
        static readonly Dictionary<string, BusState> buses = new Dictionary<string, BusState>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, float> vcaVolumes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();
        /// <summary>The host's plain data: how long an event plays (0 or less: until stopped), and which bus a folder of events goes to.</summary>
        internal static readonly Dictionary<string, float> eventLengths = new Dictionary<string, float>();
        internal static readonly Dictionary<string, string> eventBuses = new Dictionary<string, string>();
        internal static Action<string> onEventStarted;
        internal static Action<string, float> onParameterSet;
        /// <summary>Every event started, in order, for the host and tests.</summary>
        internal static readonly List<string> started = new List<string>();

        public static FMOD.Studio.System StudioSystem => default;

        internal static BusState BusStateOf(string path)
        {
            path = path.TrimEnd('/');
            if (!buses.TryGetValue(path, out var b))
            {
                b = new BusState();
                int cut = path.LastIndexOf('/');
                if (cut > "bus:".Length) b.parent = BusStateOf(path.Substring(0, cut));
                buses[path] = b;
            }
            return b;
        }

        internal static BusState BusOf(string eventPath)
        {
            var match = eventBuses.Where(e => eventPath != null && eventPath.StartsWith(e.Key, StringComparison.OrdinalIgnoreCase)).OrderByDescending(e => e.Key.Length).FirstOrDefault();
            return BusStateOf(match.Value ?? "bus:/Master");
        }

        static string BusPathOf(string eventPath)
        {
            var match = eventBuses.Where(e => eventPath != null && eventPath.StartsWith(e.Key, StringComparison.OrdinalIgnoreCase)).OrderByDescending(e => e.Key.Length).FirstOrDefault();
            return match.Value ?? "bus:/Master";
        }

        internal static void StopBus(string busPath)
        {
            foreach (var e in live.ToArray())
                if (BusPathOf(e.path).StartsWith(busPath.TrimEnd('/'), StringComparison.OrdinalIgnoreCase)) e.playing = false;
        }

        internal static void Start(EventState s)
        {
            s.playing = true;
            s.elapsed = 0;
            if (!live.Contains(s)) live.Add(s);
            started.Add(s.path);
            onEventStarted?.Invoke(s.path);
        }

        /// <summary>Called once a frame by the player loop: events play on in real time unless paused.</summary>
        internal static void Update(float unscaledDelta)
        {
            foreach (var e in live.ToArray())
            {
                if (e.attachedTo != null && e.attachedTo.gameObject == null) e.attachedTo = null;
                if (!e.playing) { if (e.released) live.Remove(e); continue; }
                if (e.Paused) continue;
                e.elapsed += unscaledDelta * e.pitch;
                float length = eventLengths.TryGetValue(e.path ?? "", out var l) ? l : 1f;
                if (length > 0 && e.elapsed >= length) e.playing = false;
            }
        }

        internal static void Reset()
        {
            live.Clear(); buses.Clear(); vcaVolumes.Clear(); globalParameters.Clear(); started.Clear();
        }

        /// <summary>
        /// Any path gives an instance here, unlike FMOD for Unity, which throws
        /// EventNotFoundException for a path it cannot find.
        /// </summary>
        public static EventInstance CreateInstance(string path) => new EventInstance(new EventState { path = path });
        public static void PlayOneShot(string path) => PlayOneShot(path, Vector3.zero);
        /// <summary>
        /// The position is ignored, so no 3D attributes are set on the one-shot.
        /// </summary>
        public static void PlayOneShot(string path, Vector3 position)
        {
            if (string.IsNullOrEmpty(path)) return;
            var i = CreateInstance(path);
            i.start();
            i.release();
        }
        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
            if (string.IsNullOrEmpty(path)) return;
            var i = CreateInstance(path);
            AttachInstanceToGameObject(i, gameObject.transform, null);
            i.start();
            i.release();
        }
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody = null)
        {
            if (instance.state != null) instance.state.attachedTo = transform;
        }
        /// <summary>
        /// Any path gives a bus or VCA here, unlike FMOD for Unity, which throws when the path is
        /// not found.
        /// </summary>
        public static Bus GetBus(string path) => new Bus { path = path };
        public static VCA GetVCA(string path) => new VCA { path = path };
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        public EmitterGameEvent PlayEvent = EmitterGameEvent.None;
        EventInstance instance;

        public EventInstance EventInstance => instance;

        void Start() => HandleGameEvent(EmitterGameEvent.ObjectStart);
        void OnEnable() => HandleGameEvent(EmitterGameEvent.ObjectEnable);
        void OnDisable() => HandleGameEvent(EmitterGameEvent.ObjectDisable);
        void OnDestroy() { HandleGameEvent(EmitterGameEvent.ObjectDestroy); if (instance.isValid()) { instance.stop(STOP_MODE.IMMEDIATE); instance.release(); } }
        /// <summary>
        /// Only colliders tagged Player trigger here, unlike the real emitter, where the tag to
        /// match is a setting.
        /// </summary>
        void OnTriggerEnter(Collider other) { if (other.CompareTag("Player")) HandleGameEvent(EmitterGameEvent.TriggerEnter); }
        void OnTriggerExit(Collider other) { if (other.CompareTag("Player")) HandleGameEvent(EmitterGameEvent.TriggerExit); }

        void HandleGameEvent(EmitterGameEvent e)
        {
            if (PlayEvent == e) Play();
        }

        public void Play()
        {
            if (string.IsNullOrEmpty(Event)) return;
            if (!instance.isValid()) instance = RuntimeManager.CreateInstance(Event);
            RuntimeManager.AttachInstanceToGameObject(instance, transform, null);
            instance.start();
        }

        public void Stop()
        {
            if (instance.isValid()) instance.stop(STOP_MODE.ALLOWFADEOUT);
        }

        public bool IsPlaying()
        {
            if (!instance.isValid()) return false;
            instance.getPlaybackState(out var s);
            return s != PLAYBACK_STATE.STOPPED;
        }

    }

}
