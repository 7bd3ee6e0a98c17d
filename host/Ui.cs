/*
 * Builds the UI objects a scene holds, each on a fresh GameObject with a RectTransform made by
 * Obj, so every object can be parented under a canvas or panel. Controls that need parts hang
 * named children beneath themselves ("Text", "Checkmark", "Label") and wire those children into
 * the component. Initial values are set before any listener is added, so building a control never
 * calls its handler. Fill uses reflection to give a component's empty public UI fields objects of
 * the matching kind, named from the field.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Makes the UI objects the scenes hold (panels, texts, images, buttons, toggles, sliders, input
/// fields, dropdowns), named as the game's lookups and the host's commands find them. Art is blank.
/// </summary>
public static class Ui
{
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // Passing false keeps the new object's local position, rotation and scale as set, instead
        // of adjusting them to hold its world placement under the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static Canvas Canvas(string name, Transform parent = null)
    {
        var go = Obj(name, parent);
        go.AddComponent<CanvasScaler>();
        go.AddComponent<GraphicRaycaster>();
        return go.AddComponent<Canvas>();
    }

    public static GameObject Panel(string name, Transform parent, bool active = true) => Obj(name, parent, active);

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, bool enabled = true, float alpha = 1f)
    {
        var i = Obj(name, parent).AddComponent<Image>();
        i.enabled = enabled;
        // The tint is white, so only alpha changes the look; alpha 0 leaves an enabled but
        // invisible image.
        i.color = new Color(1, 1, 1, alpha);
        return i;
    }

    public static RawImage RawImage(string name, Transform parent) => Obj(name, parent).AddComponent<RawImage>();

    /// <summary>A button with an image and a "Text" label child; the click calls onClick, as an inspector event would.</summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
    {
        var go = Obj(name, parent);
        var b = go.AddComponent<Button>();
        b.targetGraphic = go.AddComponent<Image>();
        // The label is the button's first child, which Label(Button) finds with GetChild(0);
        // adding another child before it would break that lookup.
        Text("Text", go.transform, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A button's label text.</summary>
    public static TextMeshProUGUI Label(Button b) => b.transform.GetChild(0).GetComponent<TextMeshProUGUI>();

    public static Toggle Toggle(string name, Transform parent, bool isOn = false, UnityAction<bool> onChange = null)
    {
        var go = Obj(name, parent);
        var t = go.AddComponent<Toggle>();
        t.targetGraphic = go.AddComponent<Image>();
        t.graphic = Image("Checkmark", go.transform);
        // The state is set before onChange is attached, so creating the toggle does not call its
        // handler.
        t.SetIsOnWithoutNotify(isOn);
        if (onChange != null) t.onValueChanged.AddListener(onChange);
        return t;
    }

    public static Slider Slider(string name, Transform parent, float min, float max, float value, bool wholeNumbers = false, UnityAction<float> onChange = null)
        => Slider<Slider>(name, parent, min, max, value, wholeNumbers, onChange);

    /// <summary>
    /// The type parameter lets a Slider subclass be built with the same setup.
    /// </summary>
    public static T Slider<T>(string name, Transform parent, float min, float max, float value, bool wholeNumbers = false, UnityAction<float> onChange = null) where T : Slider
    {
        var s = Obj(name, parent).AddComponent<T>();
        s.wholeNumbers = wholeNumbers;
        s.minValue = min;
        s.maxValue = max;
        // Range and wholeNumbers are set first so the value is clamped to them; with min 0 and max
        // 1, a value of 2 becomes 1.
        s.SetValueWithoutNotify(value);
        if (onChange != null) s.onValueChanged.AddListener(onChange);
        return s;
    }

    public static TMP_InputField InputField(string name, Transform parent)
    {
        var f = Obj(name, parent).AddComponent<TMP_InputField>();
        f.textComponent = Text("Text", f.transform);
        return f;
    }

    public static TMP_Dropdown Dropdown(string name, Transform parent, UnityAction<int> onChange = null)
    {
        var d = Obj(name, parent).AddComponent<TMP_Dropdown>();
        d.captionText = Text("Label", d.transform);
        if (onChange != null) d.onValueChanged.AddListener(onChange);
        return d;
    }

    /// <summary>Gives each of a component's unset UI fields (texts, images, toggles, sliders,
    /// buttons, panels) a plain object named after the field, under parent, as the inspector
    /// would hold them. Fields set before the call are left as they are.</summary>
    public static T Fill<T>(T component, Transform parent) where T : Component
    {
        // Only public instance fields are filled; private serialized fields stay unset.
        foreach (var f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // UnityEngine.Object's equality treats a destroyed object as null, so such a field is
            // refilled too.
            if (f.GetValue(component) is UnityEngine.Object o && o != null) continue;
            // A field named "healthText" gets an object named "HealthText".
            string name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
            object made = null;
            // Types must match exactly: a field typed as a subclass, or any unlisted type, gets
            // nothing.
            if (f.FieldType == typeof(GameObject)) made = Panel(name, parent);
            else if (f.FieldType == typeof(TextMeshProUGUI)) made = Text(name, parent);
            else if (f.FieldType == typeof(Image)) made = Image(name, parent);
            else if (f.FieldType == typeof(RawImage)) made = RawImage(name, parent);
            else if (f.FieldType == typeof(Button)) made = Button(name, parent, name);
            else if (f.FieldType == typeof(Toggle)) made = Toggle(name, parent);
            else if (f.FieldType == typeof(Slider)) made = Slider(name, parent, 0, 1, 0);
            else if (f.FieldType == typeof(TMP_InputField)) made = InputField(name, parent);
            else if (f.FieldType == typeof(TMP_Dropdown)) made = Dropdown(name, parent);
            // made stays null for unsupported field types, so such fields are left unchanged.
            if (made != null) f.SetValue(component, made);
        }
        return component;
    }
}
