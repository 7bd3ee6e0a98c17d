// Plain stand-in for UnityEngine.EventSystems, written from this project's calls: the current
// EventSystem and its selected object, the select/deselect/pointer/move/submit messages, and a
// StandaloneInputModule that moves the selection with the axes and submits or cancels with buttons.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped, so unlike Unity's event data this keeps no link to
        /// the system that made it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    /// <summary>Sends an event to every active, enabled handler on an object.</summary>
    public static class ExecuteEvents
    {
        public static bool Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool any = false;
            foreach (var h in target.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    any = true;
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            return any;
        }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        GameObject selected;
        public static EventSystem current
        {
            get => currentSystem != null ? currentSystem : (currentSystem = FindObjectOfType<EventSystem>());
            set => currentSystem = value;
        }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public bool alreadySelecting { get; private set; }
        public GameObject currentSelectedGameObject => selected;

        protected void OnEnable() { if (currentSystem == null) currentSystem = this; }
        protected void OnDisable() { if (currentSystem == this) currentSystem = null; }
        protected void Start() { if (firstSelectedGameObject != null && selected == null) SetSelectedGameObject(firstSelectedGameObject); }

        public void SetSelectedGameObject(GameObject go) => SetSelectedGameObject(go, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject go, BaseEventData data)
        {
            if (alreadySelecting || go == selected) return;
            alreadySelecting = true;
            var old = selected;
            selected = go;
            if (old != null) ExecuteEvents.Execute<IDeselectHandler>(old, h => h.OnDeselect(data));
            if (go != null) ExecuteEvents.Execute<ISelectHandler>(go, h => h.OnSelect(data));
            alreadySelecting = false;
        }
        /// <summary>
        /// Always false, with no pointer raycast, unlike Unity, which reports whether the pointer
        /// is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
        Vector2 lastMove;

        /// <summary>The move the axes ask for this frame; a derived module may change it.</summary>
        protected virtual Vector2 GetRawMoveVector() => new Vector2(Input.GetAxisRaw(horizontalAxis), Input.GetAxisRaw(verticalAxis));

        protected virtual void Update()
        {
            var es = GetComponent<EventSystem>();
            if (es == null || EventSystem.current != es || !es.sendNavigationEvents) return;
            var sel = es.currentSelectedGameObject;
            if (sel == null) return;
            var mv = GetRawMoveVector();
            // A move is sent only on the frame the axes leave zero, so holding a direction sends
            // no repeats, whereas Unity's module repeats moves after its repeat delay.
            if (mv != Vector2.zero && lastMove == Vector2.zero)
            {
                var data = new AxisEventData(es) { moveVector = mv };
                data.moveDir = Mathf.Abs(mv.x) > Mathf.Abs(mv.y) ? (mv.x > 0 ? MoveDirection.Right : MoveDirection.Left) : (mv.y > 0 ? MoveDirection.Up : MoveDirection.Down);
                ExecuteEvents.Execute<IMoveHandler>(sel, h => h.OnMove(data));
            }
            lastMove = mv;
            if (Input.GetButtonDown(submitButton)) ExecuteEvents.Execute<ISubmitHandler>(sel, h => h.OnSubmit(new BaseEventData(es)));
            if (Input.GetButtonDown(cancelButton)) ExecuteEvents.Execute<ICancelHandler>(sel, h => h.OnCancel(new BaseEventData(es)));
        }
    }
}
