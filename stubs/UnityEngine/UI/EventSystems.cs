// Stand-in for UnityEngine.EventSystems: the event system, pointer data and the handler interfaces, with
// ExecuteEvents bubbling a pointer event up the hierarchy to its first handler. StandIn.Pointer presses,
// releases and drags the pointer over a named object, as the host's tap and swipe do.
// Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped and nothing is stored, unlike Unity, whose event
        /// data keeps a reference to it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; } = true;
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public List<GameObject> hovered { get; } = new List<GameObject>();
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }


    public abstract class BaseRaycaster : UIBehaviour { }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        /// <summary>The first enabled event system, as in Unity: null while none is enabled.</summary>
        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(system => system == null);
                return s_Enabled.Count > 0 ? s_Enabled[0] : null;
            }
        }

        protected override void OnEnable() => s_Enabled.Add(this);

        protected override void OnDisable() => s_Enabled.Remove(this);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler => (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler => (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, d) => h.OnEndDrag((PointerEventData)d);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            T[] handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (T handler in handlers)
                Engine.Safe(() => functor(handler, eventData));
            return handlers.Length > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler =>
            go.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled);
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.EventSystems;

    /// <summary>The pointer the host and tests move: press, release and drag over objects, as a finger does.</summary>
    public static class Pointer
    {
        private static PointerEventData s_Data;


        /// <summary>Whether a pointer event would reach this object (no parent CanvasGroup blocks raycasts).</summary>
        public static bool IsReachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            foreach (CanvasGroup group in go.GetComponentsInParent<CanvasGroup>(false))
            {
                if (!group.blocksRaycasts) return false;
                if (group.ignoreParentGroups) break;
            }
            return true;
        }

        private static Vector2 PositionOf(GameObject go) => go.transform.position;

        /// <summary>Whether the last press reached a handler (none while the EventSystem is disabled).</summary>
        public static bool LastPressTaken { get; private set; }

        public static void Press(GameObject go)
        {
            LastPressTaken = false;
            Engine.QueueInput(() =>
            {
                Vector2 position = PositionOf(go);
                Input.SimulatePress(position);
                // A disabled EventSystem sends no pointer events.
                if (EventSystem.current == null) return;
                s_Data = new PointerEventData(EventSystem.current) { position = position };
                Enter(go);
                s_Data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, s_Data, ExecuteEvents.pointerDownHandler)
                                      ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                s_Data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                LastPressTaken = s_Data.pointerPress != null || s_Data.pointerDrag != null;
            });
        }

        public static void Release(GameObject go)
        {
            Engine.QueueInput(() =>
            {
                Input.SimulateRelease();
                if (s_Data == null) return;
                GameObject pressed = s_Data.pointerPress;
                ExecuteEvents.Execute(pressed, s_Data, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                if (pressed != null && pressed == clickHandler && s_Data.eligibleForClick)
                    ExecuteEvents.Execute(clickHandler, s_Data, ExecuteEvents.pointerClickHandler);
                if (s_Data.dragging)
                    ExecuteEvents.Execute(s_Data.pointerDrag, s_Data, ExecuteEvents.endDragHandler);
                Exit();
                s_Data = null;
            });
        }

        /// <summary>Moves the held pointer onto an object: exit from the last one, enter into this one, drag events.</summary>
        public static void MoveTo(GameObject go)
        {
            Engine.QueueInput(() =>
            {
                if (s_Data == null) return;
                Vector2 position = PositionOf(go);
                s_Data.position = position;
                Input.SimulateMove(position);
                // A swipe moves past the drag threshold: its release is no click.
                s_Data.eligibleForClick = false;
                if (s_Data.pointerDrag != null)
                {
                    if (!s_Data.dragging)
                    {
                        s_Data.dragging = true;
                        ExecuteEvents.Execute(s_Data.pointerDrag, s_Data, ExecuteEvents.beginDragHandler);
                    }
                    ExecuteEvents.Execute(s_Data.pointerDrag, s_Data, ExecuteEvents.dragHandler);
                }
                // Exit and enter events are sent again even when the pointer stays on the same
                // object. Unity's input module sends them only for objects the pointer leaves or
                // newly reaches.
                Exit();
                Enter(go);
            });
        }

        private static void Enter(GameObject go)
        {
            s_Data.hovered.Clear();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                s_Data.hovered.Add(t.gameObject);
                ExecuteEvents.Execute(t.gameObject, s_Data, ExecuteEvents.pointerEnterHandler);
            }
        }

        private static void Exit()
        {
            foreach (GameObject go in s_Data.hovered.ToArray())
                if (go) ExecuteEvents.Execute(go, s_Data, ExecuteEvents.pointerExitHandler);
            s_Data.hovered.Clear();
        }
    }
}
