/*
 * Routes a TMP input field's per-character validation and its value changes to one assignable
 * delegate, RemoteValidation. It also lets callers read the field's text or force a new one.
 * Handlers are attached in OnEnable and removed in OnDisable, so each is registered once while the
 * component is enabled. The field reference is filled in from this object in the editor if unset.
 */
using System;
using System.Linq;
using TMPro;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.UiElements.Validation
{
    [UnityEngine.RequireComponent(typeof(TMP_InputField))]
    public class InputFieldHelper : BaseMonoBehaviour
    {
        [UnityEngine.SerializeField] private TMP_InputField _inputField;

        public Func<string, int, char, char> RemoteValidation;

        private void OnEnable()
        {
            _inputField.onValidateInput += OnValidateInput;
            _inputField.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            _inputField.onValidateInput -= OnValidateInput;
            _inputField.onValueChanged.RemoveListener(OnValueChanged);
        }

        private char OnValidateInput(string text, int charindex, char addedchar)
        {
            // Without a delegate, every typed character is accepted unchanged; a returned '\0'
            // makes the field drop the character.
            return RemoteValidation?.Invoke(text, charindex, addedchar) ?? addedchar;
        }

        private void OnValueChanged(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Index 0 and '\0' are passed for an empty field, so the delegate still runs after
                // the text is cleared.
                RemoteValidation?.Invoke(string.Empty, 0, '\0');
            }
            else
            {
                // Example: "abc" is passed as ("abc", 3, 'c'). The returned char is ignored here;
                // only the delegate's side effects count.
                RemoteValidation?.Invoke(text, text.Length, text.Last());
            }
        }

        public string GetInputText()
        {
            return _inputField.text;
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_inputField.IsNullOrDefault())
                _inputField = GetComponent<TMP_InputField>();
        }

        public void SetInputForce(string text)
        {
            _inputField.text = text;
        }
    }
}
