// Stand-in for the engine's UnityEngine.EventSystems: the EventSystem (current, the selected
// object), the event data classes and the handler interfaces. Selecting an object sends
// OnDeselect to the old selection's IDeselectHandler components and OnSelect to the new one's.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public GameObject selectedObject
        {
            get => m_EventSystem.currentSelectedGameObject;
            set => m_EventSystem.SetSelectedGameObject(value);
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 moveVector { get; set; }
        public MoveDirection moveDir { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_Selected;

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (var es in s_Systems) if (es != null && es.isActiveAndEnabled) return es;
                return null;
            }
        }

        public GameObject currentSelectedGameObject => m_Selected;
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public bool alreadySelecting { get; private set; }

        private void OnEnable() { if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        private void OnDisable() => s_Systems.Remove(this);

        public void SetSelectedGameObject(GameObject selected)
        {
            // A call made while a selection change is still running, as from an OnSelect or
            // OnDeselect handler, is dropped silently here, while Unity's EventSystem logs an
            // error for it before returning.
            if (alreadySelecting || selected == m_Selected) return;
            alreadySelecting = true;
            try
            {
                var data = new BaseEventData(this);
                Send<IDeselectHandler>(m_Selected, h => h.OnDeselect(data));
                m_Selected = selected;
                Send<ISelectHandler>(m_Selected, h => h.OnSelect(data));
            }
            finally { alreadySelecting = false; }
        }

        /// <summary>Calls the handler on each active and enabled component of an active object.</summary>
        internal static void Send<T>(GameObject target, Action<T> call)
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (var handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { call(handler); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ClearStatics() => s_Systems.Clear();
    }
}
