/*
 * Registration form: adds a class code and first and last name fields to the inherited username
 * and password. It passes the combined data to StartAction and places server errors next to the
 * field they concern. Errors that do not belong to the new fields fall back to the base view's
 * handling.
 */
using System;
using TMPro;
using UnityEngine;
using WELVIZA.Networking.Authentication.Bearer;

namespace WELVIZA.Networking
{
    public class RegisterView : LoginPasswordAuthenticationView
    {
        public Action<IRegisterNewUserData> StartAction { get; set; }

        [SerializeField] private TMP_InputField _code;
        [SerializeField] private TMP_Text _codeError;

        [SerializeField] private TMP_InputField _firstName;
        [SerializeField] private TMP_Text _firstNameError;

        [SerializeField] private TMP_InputField _lastName;
        [SerializeField] private TMP_Text _lastNameError;

        /// <summary>
        /// Fields are read as typed, with no local checks. Validation comes back from the server as
        /// AuthenticateError values, which ShowError displays.
        /// </summary>
        protected override void Continue()
        {
            var loginData = new RegisterUserData
            {
                username = _username.text,
                password = _password.text,

                code = _code.text,
                first_name = _firstName.text,
                last_name = _lastName.text
            };

            StartAction?.Invoke(loginData);
        }

        /// <summary>
        /// Hides the base view's error labels first, then the three added here.
        /// </summary>
        public override void HideErrors()
        {
            base.HideErrors();
            _codeError.gameObject.SetActive(false);
            _firstNameError.gameObject.SetActive(false);
            _lastNameError.gameObject.SetActive(false);
        }

        public override void ShowError(AuthenticateError error)
        {
            // Clears every label first, so only one error is visible at a time.
            HideErrors();

            switch (error)
            {
                case AuthenticateError.code_required:
                case AuthenticateError.code_invalid:
                // A missing class is reported under the code field, alongside the code errors.
                case AuthenticateError.class_not_exist:
                    {
                        _codeError.gameObject.SetActive(true);
                        _codeError.text = error.ToText();
                        break;
                    }
                case AuthenticateError.first_name_required:
                case AuthenticateError.first_name_min_length:
                case AuthenticateError.first_name_max_length:
                    {
                        _firstNameError.gameObject.SetActive(true);
                        _firstNameError.text = error.ToText();
                        break;
                    }
                case AuthenticateError.last_name_required:
                case AuthenticateError.last_name_min_length:
                case AuthenticateError.last_name_max_length:
                    {
                        _lastNameError.gameObject.SetActive(true);
                        _lastNameError.text = error.ToText();
                        break;
                    }
                default:
                    {
                        // Any error not tied to the code or name fields, such as username or
                        // password errors, goes to the base view.
                        base.ShowError(error);
                        break;
                    }
            }
        }
    }
}
