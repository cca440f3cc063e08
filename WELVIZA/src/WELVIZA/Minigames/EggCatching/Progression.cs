/*
 * Counts caught targets for the egg game and mirrors the count on a slider and a "value/target"
 * label. Value is clamped to 0..TargetCount and fires _onComplete every time it is set at or above
 * the target, which SetupSliderValues can also trigger. A single instance is kept in Instance for
 * eggs to update.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WELVIZA.Architecture;

namespace WELVIZA.Minigames.EggCatching
{
    public class Progression : BaseMonoBehaviour
    {
        [SerializeField] private GameObject _counter;
        [SerializeField] private TMP_Text _counterText;
        [SerializeField] private Image _counterIcon;

        [HideInInspector] public UnityEvent _onComplete;
        [SerializeField] private Slider _slider;
        public static Progression Instance { get; private set; }

        private int _targetCount;
        private int _value;


        private void Awake()
        {
            // A later duplicate removes only this component and leaves its GameObject in place.
            if (Instance == null)
            {
                Instance = this;
                return;
            }
            Debug.LogWarning("2 progressions on the scene");
            Destroy(this);
        }

        public int Value
        {
            get => _value;
            set
            {
                _value = Mathf.Clamp(value, 0, _targetCount);
                // Example: with a target of 5, setting a value of 5 to 6 clamps it back to 5 and
                // fires the event again.
                if (_value >= _targetCount) _onComplete.Invoke();
                UpdateSlider();
            }
        }

        public int TargetCount
        {
            get => _targetCount;
            // Negative counts become 0; _value is not re-clamped here.
            set { _targetCount = Mathf.Clamp(value, 0, int.MaxValue); UpdateSlider(); }
        }

        public Sprite CounterIcon
        {
            get => _counterIcon.sprite;
            set
            {
                if (_counterIcon == null) return;

                // A null sprite hides the icon instead of clearing it.
                if (value == null)
                {
                    _counterIcon.enabled = false;
                    return;
                }

                _counterIcon.sprite = value;
            }
        }


        private void UpdateSlider()
        {
            _slider.value = _value;
            _counterText.text = $"{_value}/{_targetCount}";
        }


        protected override void OnEditorValidate() 
        {
            base.OnEditorValidate();
            if (_slider == null) _slider = GetComponent<Slider>();
            if (_counter == null) _counter = this.transform.Find("Counter").gameObject;
            if (_counterText == null) _counterText = _counter.GetComponentInChildren<TMP_Text>();
            if (_counterIcon == null) _counterIcon = _counter.GetComponentInChildren<Image>();
        }


        public void SetupSliderValues() {
            _slider.minValue = 0;
            _slider.maxValue = _targetCount;
            // Reassigning the current value re-clamps it to the new range, refreshes the UI and
            // may fire _onComplete.
            Value = _value;
        }
    }
}
