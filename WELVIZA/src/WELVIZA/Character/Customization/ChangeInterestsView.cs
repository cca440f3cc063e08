/*
 * Interests step where the player must pick exactly _targetSelectedValues hobbies from the list in
 * GameAssetsManager before confirming. Each hobby gets a cloned toggle with an InterestWidget, and
 * a click on it calls OnElementClick. That method decides membership in _selectedHobbies and
 * returns it, so the widget can force its toggle to match. CheckConfirmationCondition refreshes
 * the remaining-count label on every change. A confirm below the target plays a short colour and
 * scale pulse on that label instead of advancing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.Character.Customization
{
    public class ChangeInterestsView : CharacterCustomizationView
    {
        [SerializeField] private GameObject _prefab;
        [SerializeField] private TMP_Text _amountText;
        [SerializeField] private int _targetSelectedValues = 5;
        [SerializeField] private string _amountTextFormat = "Выбери еще {0}";
        [SerializeField] private Color _amountTextAttentionColor = Color.magenta;
        [SerializeField] private float _attentionDuration = 1f;
        [SerializeField] private float _attentionScaleChanged = 1.2f;

        private Color _baseColor;
        private Vector3 _baseScale;
        private readonly Dictionary<string, InterestWidget> _instances = new Dictionary<string, InterestWidget>();
        private readonly List<int> _selectedHobbies = new List<int>();

        private HobbyPrototype[] _hobbyList;

        private Coroutine _attentionRoutine;

        public override void Initialize(PlayerProfile playerData)
        {
            base.Initialize(playerData);
            _prefab.SetActive(false);
            // The label's starting colour and scale are kept so the pulse can restore them.
            _baseColor = _amountText.color;
            _baseScale = _amountText.transform.localScale;
        }

        private bool _wasActivated;

        protected override void Activate()
        {
            if (!_wasActivated)
            {
                _hobbyList = GameAssetsManager.Instance.HobbyPrototypes;
                _selectedHobbies.Clear();

                foreach (var hobby in _hobbyList)
                {
                    var instance = Instantiate(_prefab, _prefab.transform.parent);
                    instance.SetActive(true);
                    var widget = instance.AddComponent<InterestWidget>();
                    widget.onSelected = OnElementClick;
                    widget.Initialize(hobby);
                    // Widgets are keyed by hobby name, so two hobbies with the same name make Add
                    // throw.
                    _instances.Add(hobby.name, widget);
                }
            }

            CheckConfirmationCondition();
            SetConfirmButtonActive(true);
            SetBackButtonActive(true);

            _wasActivated = true;
        }

        private bool OnElementClick(int hobbyId)
        {
            // Deselecting is always allowed. A new pick is added only while fewer than the target
            // are chosen. With a target of 5, a sixth click leaves the list at 5 and returns
            // false, which unchecks that toggle.
            if (_selectedHobbies.Contains(hobbyId)) _selectedHobbies.Remove(hobbyId);
            else if (!CheckConfirmationCondition()) _selectedHobbies.Add(hobbyId);

            CheckConfirmationCondition();

            return _selectedHobbies.Contains(hobbyId);
        }

        private bool CheckConfirmationCondition()
        {
            var result = _selectedHobbies.Count >= _targetSelectedValues;
            // With a target of 5 and 3 chosen, the format gets 2; the label hides once the target
            // is reached.
            _amountText.text = string.Format(_amountTextFormat, _targetSelectedValues - _selectedHobbies.Count);
            _amountText.gameObject.SetActive(result==false);
            return result;
        }

        protected override void CallConfirmButtonPressed()
        {
            // Returning early keeps the confirm and back listeners attached, so the player can try
            // again.
            if (!CheckConfirmationCondition())
            {
                ShowAttention();
                return;
            }

            if (_attentionRoutine != null) StopCoroutine(_attentionRoutine);
            base.CallConfirmButtonPressed();
            PlayerData.SetInterests(_selectedHobbies);

            // Widgets are destroyed, so returning to this step later rebuilds them.
            while (_instances.Count > 0)
            {
                var item = _instances.First();
                _instances.Remove(item.Key);
                Destroy(item.Value.gameObject);
            }
            _wasActivated = false;
        }

        private void ShowAttention()
        {
            if (_attentionRoutine != null) StopCoroutine(_attentionRoutine);
            _attentionRoutine = StartCoroutine(AttentionAnimation());
        }

        private IEnumerator AttentionAnimation()
        {
            var wait = new WaitForEndOfFrame();
            var startStamp = Time.realtimeSinceStartup;
            var endStamp = startStamp + _attentionDuration;

            while (endStamp > Time.realtimeSinceStartup)
            {
                // factor runs from 1 down to 0, so the label starts fully in the attention colour
                // at the enlarged scale and eases back. With the default 1.2, halfway through the
                // scale is 1.1 times the base. Real time is used, so a changed time scale does not
                // stretch the pulse.
                var factor = (endStamp - Time.realtimeSinceStartup) / _attentionDuration;
                _amountText.color = Color.Lerp(_baseColor, _amountTextAttentionColor, factor);
                _amountText.transform.localScale = _baseScale * Mathf.Lerp(1, _attentionScaleChanged, factor);
                yield return wait;
            }

            // The last loop pass may stop short of factor 0, so the base look is set explicitly.
            _amountText.color = _baseColor;
            _amountText.transform.localScale = _baseScale;
        }
    }

    public class InterestWidget : MonoBehaviour
    {
        private TMP_Text _text;
        private Toggle _button;
        private HobbyPrototype _hobby;
        private bool _isSelected;

        public Func<int, bool> onSelected;

        public void Initialize(HobbyPrototype hobby)
        {
            _hobby = hobby;
            _text = gameObject.GetComponentInChildren<TMP_Text>();
            _text.text = hobby.Title;

            _button = gameObject.GetComponent<Toggle>();
            _button.onValueChanged.AddListener(OnButtonClick);
        }

        private void OnButtonClick(bool arg0)
        {
            // A null handler yields false and leaves the toggle off. Writing isOn back makes a
            // refused pick visually undo itself.
            _isSelected = onSelected?.Invoke(_hobby.Id) ?? default;
            _button.isOn = _isSelected;
        }

        private void OnDestroy()
        {
            _hobby = null;
        }
    }
}
