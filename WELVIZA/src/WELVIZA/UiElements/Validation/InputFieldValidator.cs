/*
 * Validates text typed into an InputFieldHelper and shows one error object per outcome. Start
 * hooks CheckInput into the helper, which rejects a typed character past the maximum length or not
 * matching the regex. IsInputValidated checks the whole text's length against both limits on
 * demand. ShowError activates the error objects matching the current outcome and deactivates the
 * rest.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.UiElements.Validation
{
    public class InputFieldValidator : BaseMonoBehaviour
    {
        [SerializeField] private InputFieldHelper _inputField;

        [SerializeField] private int _minInputLength = 3;
        [SerializeField] private int _maxInputLength = 20;

        /// <summary>
        /// Matched against each typed character on its own; the default accepts one Cyrillic
        /// letter.
        /// </summary>
        [SerializeField] private string _regexTemplate = "[а-яА-ЯёЁ]";

        /// <summary>
        /// Holds one entry per error with no object assigned; entries without an object are skipped
        /// when errors are shown.
        /// </summary>
        [SerializeField]
        private List<InputErrorData> _errorDatas = new List<InputErrorData>()
        {
            new InputErrorData()
            {
                Error = InputError.NONE,
                GameObject = null
            },
            new InputErrorData()
            {
                Error = InputError.LessMinLength,
                GameObject = null
            },
            new InputErrorData()
            {
                Error = InputError.ReachedMaxLength,
                GameObject = null
            },
            new InputErrorData()
            {
                Error = InputError.ContainWrongSymbol,
                GameObject = null
            }
        };

        private Regex _symbolPattern;

        [System.Serializable]
        public struct InputErrorData
        {
            public InputError Error;
            public GameObject GameObject;
        }

        private void Start()
        {
            _symbolPattern = new Regex(_regexTemplate);

            // Replaces any delegate already set on the helper.
            _inputField.RemoteValidation = CheckInput;

            ShowError(InputError.NONE);
        }

        private char CheckInput(string text, int charindex, char addedchar)
        {
            // Each call first shows no error, clearing the previous one.
            ShowError(InputError.NONE);

            // An emptied field comes as '\0' from the helper and only clears the error.
            if (addedchar == '\0')
                return addedchar;

            // charindex is the insertion index for a typed character and the text length on a
            // value change. Example with maximum 20: typing at index 20 is rejected, and a
            // 20-character value shows ReachedMaxLength.
            if (!IsLengthLessMax(in charindex))
            {
                ShowError(InputError.ReachedMaxLength);
                // The input field drops a character when '\0' is returned.
                return '\0';
            }

            if (!IsAllowedSymbol(in addedchar))
            {
                ShowError(InputError.ContainWrongSymbol);
                return '\0';
            }

            return addedchar;
        }

        private void ShowError(InputError error)
        {
            foreach (var errorData in _errorDatas)
            {
                if (!errorData.GameObject.IsNullOrDefault())
                {
                    // If several entries share an error, they are all shown together.
                    errorData.GameObject.SetActive(errorData.Error == error);
                }
            }
        }

        private bool IsAllowedSymbol(in char addedchar)
        {
            return _symbolPattern.IsMatch(addedchar.ToString());
        }

        private bool IsLengthLessMax(in int charindex)
        {
            return charindex < _maxInputLength;
        }

        private bool IsLengthGreaterMin(in int length)
        {
            return length >= _minInputLength;
        }

        public bool IsInputValidated()
        {
            var len = _inputField.GetInputText().Length;
            // Example with minimum 3: "ab" shows LessMinLength. Symbols are not checked here.
            if (!IsLengthGreaterMin(in len))
            {
                ShowError(InputError.LessMinLength);
                return false;
            }

            // Text longer than the maximum can still arrive through SetText.
            if (len > _maxInputLength)
            {
                ShowError(InputError.ReachedMaxLength);
                return false;
            }

            ShowError(InputError.NONE);
            return true;
        }

        public string GetText()
        {
            return _inputField.GetInputText();
        }

        public void SetText(string text)
        {
            _inputField.SetInputForce(text);
            // Called only to update the error shown; its result is dropped.
            IsInputValidated();
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            // Searches this object and then its children.
            if (_inputField.IsNullOrDefault())
                _inputField = GetComponentInChildren<InputFieldHelper>();
        }
    }
}
