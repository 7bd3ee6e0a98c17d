using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game as the engine player would: a fresh start at scene 0, frames of 1/60 s, and the
/// input commands of DESIGN.md (wait, hold, press, mouse, click, set, type, screen, pos, quit),
/// and joystick and axis for a controller.
/// </summary>
public class GameHost
{
    readonly TextWriter output;
    public bool Quit { get; private set; }

    public GameHost(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>Starts the game from nothing, as a new launch does: every engine and game static
    /// is reset, the data under the persistent data path is all that remains.</summary>
    public void Start()
    {
        Engine.Reset();
        ResetStatics(typeof(GameManager).Assembly);
        PlayerPrefs.Reload();
        Weapons.Reset();
        UnityEngine.Random.InitState(1);
        Engine.logHandler = (type, message) => output.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
        SceneManager.onSceneLoad = name => output.WriteLine($"Scene loaded: {name}");
        FMODUnity.RuntimeManager.onEventStarted = path => output.WriteLine($"FMOD event: {path}");
        FMODUnity.RuntimeManager.onParameterSet = (name, value) => output.WriteLine($"FMOD parameter: {name} = {value.ToString(CultureInfo.InvariantCulture)}");
        Scenes.Register();
        Quit = false;
        SceneManager.LoadNow(SceneManager.buildSettings[0].name, LoadSceneMode.Single);
    }

    static List<(FieldInfo field, object value)> initialStatics;

    /// <summary>Sets every static of the game's own classes back to what a new launch gives: the
    /// values their initializers made, kept from the first start and copied afresh each time.</summary>
    static void ResetStatics(Assembly assembly)
    {
        if (initialStatics == null)
        {
            initialStatics = new List<(FieldInfo, object)>();
            foreach (var type in assembly.GetTypes())
            {
                if (type.Name.Contains('<') || type.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        initialStatics.Add((f, DeepCopy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance))));
            }
        }
        foreach (var (f, value) in initialStatics)
            f.SetValue(null, DeepCopy(value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
    }

    static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    static object DeepCopy(object o, Dictionary<object, object> seen)
    {
        if (o == null || o is string || o is Type || o is Delegate || o is UnityEngine.Object || o is Pointer) return o;
        var t = o.GetType();
        if (t.IsPrimitive || t.IsEnum) return o;
        if (seen.TryGetValue(o, out var done)) return done;
        if (o is Array a)
        {
            var copy = (Array)a.Clone();
            seen[o] = copy;
            for (int i = 0; i < a.Length; i++) copy.SetValue(DeepCopy(a.GetValue(i), seen), i);
            return copy;
        }
        var clone = memberwiseClone.Invoke(o, null);
        if (!t.IsValueType) seen[o] = clone;
        for (var bt = t; bt != null; bt = bt.BaseType)
            foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                    f.SetValue(clone, DeepCopy(f.GetValue(o), seen));
        return clone;
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n && !Quit; i++)
        {
            Engine.Step();
            if (Engine.quitRequested) { Engine.SendQuit(); Quit = true; output.WriteLine("Application quit"); }
        }
    }

    /// <summary>Runs frames until the condition holds or the frames run out; true when it held.</summary>
    public bool Until(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !Quit; i++)
        {
            if (condition()) return true;
            Frames(1);
        }
        return condition();
    }

    public void Hold(KeyCode key, int frames) => Hold(new[] { key }, frames);

    /// <summary>Holds several keys at once for the frames, then lets them all go.</summary>
    public void Hold(KeyCode[] keys, int frames)
    {
        foreach (var key in keys) Input.SetKey(key, true);
        Frames(frames);
        foreach (var key in keys) Input.SetKey(key, false);
    }

    /// <summary>Connects a joystick of that name, as plugging one in.</summary>
    public void Joystick(string name) => Input.ConnectJoystick(name);

    /// <summary>Holds a joystick axis at the value for the frames, then lets it go back to 0.</summary>
    public void Axis(string name, float value, int frames)
    {
        Input.SetAxis(name, value);
        Frames(frames);
        Input.SetAxis(name, 0);
    }

    public void Press(KeyCode key) => Hold(key, 1);

    public void Mouse(float dx, float dy)
    {
        Input.AddFrameAxis("Mouse X", dx);
        Input.AddFrameAxis("Mouse Y", dy);
        Frames(1);
    }

    public void Type(string text)
    {
        Input.Type(text);
        Frames(1);
    }

    /// <summary>Finds an object by name among every live one, active or not; the active one first.</summary>
    public static GameObject Find(string name) =>
        Engine.SceneObjects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    /// <summary>Clicks the active UI element of that name as the EventSystem would.</summary>
    public bool Click(string name)
    {
        var go = Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<IPointerClickHandler>() != null);
        var sel = go?.GetComponent<Selectable>();
        if (go == null || sel != null && !sel.IsInteractable())
        {
            output.WriteLine($"click: no active, interactable {name}");
            return false;
        }
        EventSystem.current?.SetSelectedGameObject(go);
        ExecuteEvents.Execute<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData(EventSystem.current)));
        Frames(1);
        return true;
    }

    /// <summary>Sets a slider, toggle, input field or dropdown as the player would.</summary>
    public bool Set(string name, string value)
    {
        var go = Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<Selectable>() != null);
        switch (go?.GetComponent<Selectable>())
        {
            case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Toggle t: t.isOn = value == "true" || value == "on" || value == "1"; break;
            case TMP_InputField f: f.text = value; f.onEndEdit.Invoke(value); break;
            case TMP_Dropdown d:
                int index = d.options.FindIndex(o => o.text == value);
                d.value = index >= 0 ? index : int.Parse(value, CultureInfo.InvariantCulture);
                break;
            default:
                output.WriteLine($"set: no active slider, toggle, input field or dropdown {name}");
                return false;
        }
        Frames(1);
        return true;
    }

    static bool Shown(Component c)
    {
        if (!c.gameObject.activeInHierarchy) return false;
        if (c is Behaviour b && !b.enabled) return false;
        if (c is Graphic g && g.color.a <= 0.01f) return false;
        for (var t = c.transform; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() is Canvas cv && !cv.enabled) return false;
        return true;
    }

    /// <summary>Every active UI text and image: what the player sees.</summary>
    public string[] Screen()
    {
        var lines = new System.Collections.Generic.List<string>();
        foreach (var go in Engine.SceneObjects())
            foreach (var c in go.GetComponents<Graphic>())
            {
                if (!Shown(c)) continue;
                if (c is TMP_Text t && t.text != "") lines.Add($"text {go.name}: {t.text}");
                else if (c is Text ut && ut.text != "") lines.Add($"text {go.name}: {ut.text}");
                else if (c is Image fill && fill.type == Image.Type.Filled) lines.Add(string.Format(CultureInfo.InvariantCulture, "image {0} (fill {1:F2})", go.name, fill.fillAmount));
                else if (c is Image || c is RawImage) lines.Add($"image {go.name}");
            }
        lines.AddRange(GUI.labels.Select(l => "label: " + l));
        return lines.ToArray();
    }

    public string Pos(string name)
    {
        var go = Find(name);
        if (go == null) return $"{name}: not found";
        var p = go.transform.position;
        return string.Format(CultureInfo.InvariantCulture, "{0}: ({1:F2}, {2:F2}, {3:F2}) {4}", name, p.x, p.y, p.z, go.activeInHierarchy ? "active" : "inactive");
    }

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    /// <summary>Runs one input command line.</summary>
    public void Run(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        if (line == "") return;
        var parts = line.Split(' ', 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (parts[0])
            {
                case "wait": Frames(int.Parse(args[0])); break;
                case "hold": Hold(args[0].Split('+').Select(Key).ToArray(), int.Parse(args[1])); break;
                case "press": Press(Key(args[0])); break;
                case "mouse": Mouse(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture)); break;
                case "click": Click(rest); break;
                case "set":
                    int cut = rest.LastIndexOf(' ');
                    Set(rest.Substring(0, cut), rest.Substring(cut + 1));
                    break;
                case "type": Type(rest); break;
                case "joystick": Joystick(rest); break;
                case "axis":
                    Axis(string.Join(' ', args[..^2]), float.Parse(args[^2], CultureInfo.InvariantCulture), int.Parse(args[^1]));
                    break;
                case "screen": foreach (var l in Screen()) output.WriteLine(l); break;
                case "pos": output.WriteLine(Pos(rest)); break;
                case "quit": Engine.SendQuit(); Quit = true; break;
                default: output.WriteLine($"unknown command: {parts[0]}"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine($"bad command: {line} ({e.Message})");
        }
    }
}
