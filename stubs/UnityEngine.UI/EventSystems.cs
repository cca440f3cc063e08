// Stand-in for Unity's UI package (UnityEngine.EventSystems): the event system, pointer data and handler interfaces.
// The host delivers pointer events by calling the handlers; PointerOverUI is its hook for IsPointerOverGameObject.
// (host/Commands.cs: it is set for a click's press and release when the click is on UI.)

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem() => Engine.OnReset += () => { current = null; PointerOverUI = false; };

        public static EventSystem current { get; set; }

        /// <summary>Stand-in only: the host sets it while a click is on UI: a UI object, or a UI graphic that takes raycasts over the point.</summary>
        public static bool PointerOverUI { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;

        protected virtual void OnEnable() => current = this;

        protected virtual void OnDisable()
        {
            if (ReferenceEquals(current, this)) current = null;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { BeginDrag = 13, Drag = 5, EndDrag = 14 }

    /// <summary>Hands the drag events a scene wires in its entries to their callbacks, as Unity's EventTrigger does.</summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private System.Collections.Generic.List<Entry> m_Delegates = new System.Collections.Generic.List<Entry>();

        public System.Collections.Generic.List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        private void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in m_Delegates)
                if (entry.eventID == id) entry.callback.Invoke(data);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
