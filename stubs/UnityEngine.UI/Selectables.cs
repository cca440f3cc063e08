// Stand-in for Unity's UI package (UnityEngine.UI): selectables (Button, Toggle, ToggleGroup, Slider) and ScrollRect.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;
        /// <summary>
        /// The sprite state is only stored. In Unity, a sprite-swap transition shows the pressed
        /// sprite while the control is held; here no image ever changes.
        /// </summary>
        [SerializeField] private SpriteState _spriteState;

        public bool interactable { get => _interactable; set => _interactable = value; }
        public SpriteState spriteState { get => _spriteState; set => _spriteState = value; }
        public bool IsInteractable() => _interactable && isActiveAndEnabled;
        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent _onClick;
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) _onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;
        [SerializeField] private ToggleEvent _onValueChanged;

        public ToggleEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public bool isOn { get => _isOn; set => Set(value, true); }
        public ToggleGroup group { get => _group; set => Join(value, true); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) isOn = !isOn;
        }

        protected virtual void OnEnable() => Join(_group, false);

        protected virtual void OnDisable() => Join(null, false);

        /// <summary>Leaves the old group and joins the new one while active; setGroup keeps the new one as the member.</summary>
        private void Join(ToggleGroup newGroup, bool setGroup)
        {
            if (_group) _group.toggles.Remove(this);
            if (setGroup) _group = newGroup;
            if (!newGroup || !isActiveAndEnabled) return;
            if (!newGroup.toggles.Contains(this)) newGroup.toggles.Add(this);
            if (_isOn) newGroup.NotifyToggleOn(this);
        }

        internal void Set(bool value, bool notify)
        {
            if (_isOn == value) return;
            _isOn = value;
            // In a group that can't be all off, the last toggle on stays on.
            if (_group && _group.isActiveAndEnabled && isActiveAndEnabled
                && (_isOn || !_group.AnyTogglesOn() && !_group.allowSwitchOff))
            {
                _isOn = true;
                _group.NotifyToggleOn(this, notify);
            }
            if (notify) _onValueChanged.Invoke(_isOn);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool _allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get => _allowSwitchOff; set => _allowSwitchOff = value; }
        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in toggles.ToArray())
                if (t != toggle) t.Set(false, sendCallback);
        }

        protected virtual void Start()
        {
            if (!_allowSwitchOff && !AnyTogglesOn() && toggles.Count > 0) toggles[0].isOn = true;
            foreach (var t in toggles.Where(t => t.isOn).Skip(1).ToArray()) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1;
        [SerializeField] private float _value;
        [SerializeField] private bool _wholeNumbers;
        [SerializeField] private SliderEvent _onValueChanged;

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

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform _content;
        public RectTransform content { get => _content; set => _content = value; }
        /// <summary>
        /// A stored value that starts at 1, the top. In Unity it is read from the content's
        /// position and setting it moves the content; here setting it moves nothing, and nothing
        /// else changes it.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1;
    }
}
