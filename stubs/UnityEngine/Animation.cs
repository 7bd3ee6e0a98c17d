// Plain stand-in for UnityEngine's Animator and legacy Animation, written from this project's calls.
// No clips: an Animator keeps its parameters and current state, normalizedTime advances one per
// second of a state's length, and the controller may carry the host's plain data: the default state,
// state lengths, the state a finished state moves on to, moves when a bool or trigger is set or a
// float passes a threshold, and animation events (a method name at a normalized time, sent to the
// object as Unity sends them).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal float length = 1f;
            internal bool loop;
            internal string next;
            internal readonly List<(float time, string method)> events = new List<(float, string)>();
        }
        internal sealed class Transition { internal string from, parameter, to; internal bool value = true; internal float? threshold; }

        internal string defaultState = "Idle";
        internal readonly Dictionary<string, State> states = new Dictionary<string, State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        internal State Get(string name) => name != null && states.TryGetValue(name, out var s) ? s : null;

        // The host's plain data.
        internal RuntimeAnimatorController AddState(string name, float length = 1f, bool loop = false, string next = null)
        {
            states[name] = new State { length = length, loop = loop, next = next };
            return this;
        }
        internal RuntimeAnimatorController AddEvent(string state, float normalizedTime, string method)
        {
            if (!states.ContainsKey(state)) AddState(state);
            states[state].events.Add((normalizedTime, method));
            return this;
        }
        internal RuntimeAnimatorController AddTransition(string from, string parameter, bool value, string to)
        {
            transitions.Add(new Transition { from = from, parameter = parameter, value = value, to = to });
            return this;
        }
        /// <summary>A move when the float parameter is above threshold (above true) or not above it (false).</summary>
        internal RuntimeAnimatorController AddTransition(string from, string parameter, float threshold, bool above, string to)
        {
            transitions.Add(new Transition { from = from, parameter = parameter, value = above, threshold = threshold, to = to });
            return this;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A curve through its keys, Hermite between them with the keys' tangents.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length => keys.Length;
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
                return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * dt * a.outTangent + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    public class Animator : Behaviour, Engine.IEngineTick
    {
        RuntimeAnimatorController controller;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state;
        float normalized;
        public float speed { get; set; } = 1f;
        public bool keepAnimatorStateOnDisable { get; set; }

        internal override void OnAttached() => Engine.tickers.Add(this);
        internal override void OnRemoved() => Engine.tickers.Remove(this);
        bool enabledBefore;
        /// <summary>Enabled again (its object re-activated), it starts over from the default state, as Unity's does.</summary>
        internal override void OnEngineEnable() { if (enabledBefore && !keepAnimatorStateOnDisable) Rebind(); enabledBefore = true; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; state = null; normalized = 0; }
        }

        string Current => state ?? controller?.defaultState;


        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != Current || !float.IsNegativeInfinity(normalizedTime))
                normalized = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
            state = stateName;
        }

        /// <summary>
        /// Parameters need not be declared, so any name is stored, unlike Unity, which warns that a
        /// missing parameter does not exist.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) => triggers.Add(name);
        public void Rebind() { state = null; normalized = 0; }

        /// <summary>
        /// The layer index is ignored because there is only one layer, and a state the controller
        /// lacks reports a length of 1.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = controller?.Get(Current);
            return new AnimatorStateInfo { state = Current, normalizedTime = normalized, length = s?.length ?? 1f, speed = speed, loop = s?.loop ?? false };
        }

        void Engine.IEngineTick.Tick(float dt)
        {
            if (controller != null)
                foreach (var t in controller.transitions)
                {
                    if (t.from != null && t.from != Current) continue;
                    // The first matching transition in list order switches state at once, with no
                    // blend or exit time, unlike Unity, where a transition can blend and wait for
                    // its exit time.
                    bool met = triggers.Contains(t.parameter) ? triggers.Remove(t.parameter) && t.value
                        : parameters.TryGetValue(t.parameter, out var v) && (v is bool b && b == t.value || t.threshold.HasValue && v is float f && f > t.threshold == t.value);
                    if (met && t.to != Current) { state = t.to; normalized = 0; break; }
                }
            var s = controller?.Get(Current);
            float before = normalized;
            normalized += dt * speed / Math.Max(s?.length ?? 1f, 1e-4f);
            if (s == null) return;
            foreach (var e in s.events.ToArray())
            {
                bool crossed = s.loop
                    ? Math.Floor(before - e.time) != Math.Floor(normalized - e.time) && normalized > before
                    : before < e.time && normalized >= e.time || before == 0 && e.time == 0 && normalized > 0;
                if (crossed && !destroyed) gameObject.SendMessage(e.method, null, SendMessageOptions.DontRequireReceiver);
            }
            if (!s.loop && s.next != null && normalized >= 1f) { state = s.next; normalized = 0; }
        }
    }

    /// <summary>Legacy animation: plays its clip for the clip's length. The clip's part is a flash:
    /// its object's texts are shown while it plays and hidden when it ends or stops.</summary>
    public class Animation : Behaviour, Engine.IEngineTick
    {
        float left;
        public AnimationClip clip { get; set; }
        public bool isPlaying => left > 0;
        internal override void OnAttached() => Engine.tickers.Add(this);
        internal override void OnRemoved() => Engine.tickers.Remove(this);
        public bool Play() { left = clip?.length ?? 1f; Flash(); return true; }
        /// <summary>
        /// The name is ignored and the single clip plays, always returning true, while Unity plays
        /// the named clip and returns false if it has none.
        /// </summary>
        public bool Play(string name) => Play();
        public void Stop() { left = 0; Flash(); }
        void Engine.IEngineTick.Tick(float dt) { if (left > 0 && (left -= dt) <= 0) Flash(); }
        void Flash() { foreach (var t in GetComponents<TMPro.TMP_Text>()) t.enabled = left > 0; }
    }
}
