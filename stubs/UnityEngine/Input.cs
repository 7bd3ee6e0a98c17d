// Plain stand-in for UnityEngine.Input, written from this project's calls: keys, mouse buttons,
// axes, typed text and joystick names, all set by the host's input one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> last = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> frameAxes = new Dictionary<string, float>();
        static string typed = "", typedNow = "";
        internal static string[] joysticks = new string[0];

        // ---------- the host's side ----------
        internal static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
        /// <summary>An axis held at a value until set again (0 lets it go): a stick.</summary>
        internal static void SetAxis(string name, float value) { if (value == 0) axes.Remove(name); else axes[name] = value; }
        /// <summary>A joystick plugged in.</summary>
        internal static void ConnectJoystick(string name) => joysticks = joysticks.Append(name).ToArray();
        /// <summary>An axis value for the next frame only (mouse movement, scroll).</summary>
        internal static void AddFrameAxis(string name, float value) => frameAxes[name] = (frameAxes.TryGetValue(name, out var v) ? v : 0) + value;
        internal static void Type(string text) => typed += text;
        static Dictionary<string, float> currentFrameAxes = new Dictionary<string, float>();

        /// <summary>Called by the player loop at the start of each frame.</summary>
        internal static void NewFrame()
        {
            down = new HashSet<KeyCode>(held.Except(last));
            up = new HashSet<KeyCode>(last.Except(held));
            last = new HashSet<KeyCode>(held);
            currentFrameAxes = new Dictionary<string, float>(frameAxes);
            frameAxes.Clear();
            typedNow = typed;
            typed = "";
        }

        internal static void Reset()
        {
            held.Clear(); last.Clear(); down.Clear(); up.Clear(); axes.Clear(); frameAxes.Clear(); currentFrameAxes.Clear();
            typed = typedNow = ""; joysticks = new string[0];
        }

        // ---------- the game's side ----------
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static string inputString => typedNow;
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta => new Vector2(0, FrameAxis("Mouse ScrollWheel") * 10f);
        public static string[] GetJoystickNames() => joysticks.ToArray();

        static float FrameAxis(string name) => currentFrameAxes.TryGetValue(name, out var v) ? v : 0f;
        static float Keys(KeyCode neg, KeyCode pos, KeyCode neg2, KeyCode pos2) =>
            (GetKey(pos) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg) || GetKey(neg2) ? 1f : 0f);

        /// <summary>
        /// Returns the raw value with no smoothing, unlike Unity, where keyboard-driven axes ease
        /// toward their target by the input manager's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName)
        {
            float held = axes.TryGetValue(axisName, out var v) ? v : 0f;
            switch (axisName)
            {
                case "Horizontal": return Mathf.Clamp(held + Keys(KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow), -1, 1);
                case "Vertical": return Mathf.Clamp(held + Keys(KeyCode.S, KeyCode.W, KeyCode.DownArrow, KeyCode.UpArrow), -1, 1);
                case "Mouse X": case "Mouse Y": case "Mouse ScrollWheel": return held + FrameAxis(axisName);
                default:
                    if (axisName.StartsWith("JAxis ") || axes.ContainsKey(axisName)) return held;
                    throw new ArgumentException($"Input Axis {axisName} is not setup.");
            }
        }

        public static bool GetButtonDown(string buttonName) => ButtonKeys(buttonName).Any(GetKeyDown);
        static KeyCode[] ButtonKeys(string name)
        {
            switch (name)
            {
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 };
                case "Cancel": return new[] { KeyCode.Escape, KeyCode.JoystickButton1 };
                case "Jump": return new[] { KeyCode.Space, KeyCode.JoystickButton3 };
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 };
                default: throw new ArgumentException($"Input Button {name} is not setup.");
            }
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        /// <summary>
        /// The body is empty, so the cursor image never changes, unlike Unity, which applies the
        /// texture at the given hotspot.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public enum CursorMode { Auto, ForceSoftware }
}
