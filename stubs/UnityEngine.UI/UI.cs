// Stand-in for Unity's UI package (UnityEngine.UI): graphics, texts and selectables.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _raycastTarget = true;
        public virtual Color color { get => _color; set => _color = value; }
        public bool raycastTarget { get => _raycastTarget; set => _raycastTarget = value; }
        public RectTransform rectTransform => (RectTransform) transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;
        public bool interactable { get => _interactable; set => _interactable = value; }
        public Graphic targetGraphic { get => _targetGraphic; set => _targetGraphic = value; }
        public bool IsInteractable() => _interactable && isActiveAndEnabled;
        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) _onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1;
        [SerializeField] private float _value;
        [SerializeField] private bool _wholeNumbers;
        [SerializeField] private SliderEvent _onValueChanged = new SliderEvent();

        public float minValue { get => _minValue; set { _minValue = value; Set(_value, false); } }
        public float maxValue { get => _maxValue; set { _maxValue = value; Set(_value, false); } }
        public bool wholeNumbers { get => _wholeNumbers; set => _wholeNumbers = value; }
        public float value { get => _value; set => Set(value, true); }
        public float normalizedValue { get => Mathf.InverseLerp(_minValue, _maxValue, _value); set => this.value = Mathf.Lerp(_minValue, _maxValue, value); }
        public SliderEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }

        public void SetValueWithoutNotify(float v) => Set(v, false);

        private void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, _minValue, _maxValue);
            if (_wholeNumbers) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            if (notify) _onValueChanged.Invoke(v);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public int pointerId { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
