// Plain stand-in for UnityEngine.UI, written from this project's calls: graphics keep their colour,
// sprite and text; selectables keep interactable and navigation and answer select/move/submit;
// Button, Toggle and Slider raise their events as Unity's do. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }

    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable { get; set; } = true;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        public virtual bool IsInteractable() => interactable && isActiveAndEnabled;
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Only Explicit mode finds a neighbour in this stub, unlike Unity, where Automatic,
        /// Horizontal and Vertical modes search the scene for the nearest selectable in that
        /// direction.
        /// </summary>
        public virtual Selectable FindSelectableOnUp() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnUp : null;
        public virtual Selectable FindSelectableOnDown() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnDown : null;
        public virtual Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnLeft : null;
        public virtual Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnRight : null;

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
            }
            if (next != null && next.IsActive()) { eventData.Use(); next.Select(); }
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        /// <summary>
        /// Any pointer button presses here, unlike Unity, which ignores clicks other than the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; UpdateGraphic(); onValueChanged.Invoke(value); }
        }
        public void SetIsOnWithoutNotify(bool value) { on = value; UpdateGraphic(); }
        /// <summary>
        /// The check graphic is switched on or off through enabled, unlike Unity, which fades its
        /// alpha and leaves it enabled.
        /// </summary>
        void UpdateGraphic() { if (graphic != null) graphic.enabled = on; }
        void Flip() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        /// <summary>
        /// As with Button, any pointer button flips the toggle here, unlike Unity, which ignores
        /// clicks other than the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Flip();
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float current, min, max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public Direction direction { get; set; }
        public bool wholeNumbers { get; set; }
        /// <summary>
        /// A min or max change that clamps the value raises no onValueChanged here, unlike Unity,
        /// which sends the callback.
        /// </summary>
        public float minValue { get => min; set { min = value; Set(current, false); } }
        public float maxValue { get => max; set { max = value; Set(current, false); } }
        public virtual float value { get => current; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        protected virtual void Set(float input) => Set(input, true);

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, min, max);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == current) return;
            current = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            float step = wholeNumbers ? 1f : (max - min) * 0.1f;
            bool horizontal = direction == Direction.LeftToRight || direction == Direction.RightToLeft;
            bool reverse = direction == Direction.RightToLeft || direction == Direction.TopToBottom;
            switch (eventData.moveDir)
            {
                // The slider takes every move along its axis here, unlike Unity, which passes the
                // move on to navigation when a neighbour is found that way.
                case MoveDirection.Left when horizontal: value += reverse ? step : -step; break;
                case MoveDirection.Right when horizontal: value += reverse ? -step : step; break;
                case MoveDirection.Up when !horizontal: value += reverse ? -step : step; break;
                case MoveDirection.Down when !horizontal: value += reverse ? step : -step; break;
                default: base.OnMove(eventData); break;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool vertical { get; set; } = true;
        public bool horizontal { get; set; } = true;
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
        public Vector2 normalizedPosition { get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }

    public class AspectRatioFitter : UIBehaviour { }
}

namespace UnityEngine
{

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        /// <summary>
        /// Empty in this stub, unlike Unity, which rebuilds layout and graphics of every canvas at
        /// once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

}
