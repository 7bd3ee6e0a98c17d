// Plain stand-in for TextMeshPro (TMPro), written from this project's calls: texts keep their
// string, colour and size; the input field and dropdown keep their value and raise their events.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{

    public static class ShaderUtilities
    {
        public static int ID_FaceColor = Shader.PropertyToID("_FaceColor");
        public static int ID_UnderlayColor = Shader.PropertyToID("_UnderlayColor");
    }

    public class TMP_Text : MaskableGraphic
    {
        string value = "";
        Material fontMat;
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;
        public float outlineWidth { get; set; }
        public Material fontMaterial { get => fontMat ??= new Material((Shader)null); set => fontMat = value; }
        public void SetText(string t) => text = t;
        /// <summary>
        /// Only a plain {0} is replaced, with the float's default string, unlike TextMeshPro, which
        /// also reads formats such as {0:2} for decimal places.
        /// </summary>
        public void SetText(string format, float arg0) => text = format.Replace("{0}", arg0.ToString());
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, ISubmitHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        public TMP_Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public bool isFocused { get; private set; }
        public string text
        {
            get => value;
            set { string v = value ?? ""; if (v == this.value) return; this.value = v; Show(); onValueChanged.Invoke(v); }
        }
        void Show() { if (textComponent != null) textComponent.text = value; }
        public void SetTextWithoutNotify(string input) { value = input ?? ""; Show(); }
        /// <summary>
        /// isFocused is never set true in this stub, so onEndEdit is never raised, whether from
        /// here or from OnSubmit.
        /// </summary>
        public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(value); } }
        public void OnSubmit(BaseEventData eventData) { onSubmit.Invoke(value); DeactivateInputField(); }
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int current;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public TMP_Text captionText { get; set; }
        public int value { get => current; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool notify)
        {
            v = options.Count == 0 ? 0 : Mathf.Clamp(v, 0, options.Count - 1);
            bool changed = v != current;
            current = v;
            RefreshShownValue();
            if (changed && notify) onValueChanged.Invoke(v);
        }
        public void AddOptions(List<string> labels) { options.AddRange(labels.Select(l => new OptionData(l))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> data) { options.AddRange(data); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > 0 ? options[current].text : ""; }
    }
}
