/*
 * Shared base for screens with a username field and a password field. It adds back and
 * show-password buttons, and routes each AuthenticateError to the error label under the field it
 * concerns. The continue button still comes from AuthenticationView, and subclasses such as
 * LoginView implement Continue by reading the two fields. ShowError always hides both labels
 * first, so at most one error is visible.
 */
using TMPro;
using System;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;
using WELVIZA.Networking;

namespace WELVIZA
{
	public abstract class LoginPasswordAuthenticationView : AuthenticationView
	{
		[SerializeField] protected Button _backButton;
		[SerializeField] protected TMP_InputField _username;
		[SerializeField] protected TMP_InputField _password;
		[SerializeField] protected Button _showPasswordButton;

		[SerializeField] private TMP_Text _usernameError;
		[SerializeField] private TMP_Text _passwordError;

		public Action BackAction;

		protected override void Start()
		{
			// The base Start wires the continue button. Only the back and show-password buttons
			// are added here.
			base.Start();
			_backButton.AddOnButtonClickSafe(Back);
			_showPasswordButton.AddOnButtonClickSafe(SwitchPasswordShowFlag);
		}

		/// <summary>
		/// Flips the password field between masked and plain text. Turning its object off and on
		/// again sends the field through its disable and enable handling with the new content type.
		/// </summary>
		private void SwitchPasswordShowFlag()
		{
			_password.contentType = 
				_password.contentType == TMP_InputField.ContentType.Password
				? TMP_InputField.ContentType.Standard
				: TMP_InputField.ContentType.Password;
			
			_password.gameObject.SetActive(false);
			_password.gameObject.SetActive(true);
		}
		
		private void Back()
		{
			BackAction?.Invoke();
		}

		public override void ShowError(AuthenticateError error)
		{
			// Clears any earlier error so the new one replaces it rather than adding to it.
			HideErrors();
			switch (error)
			{
				case AuthenticateError.username_required:
				case AuthenticateError.username_min_length:
				case AuthenticateError.username_max_length:
				case AuthenticateError.username_already_used:
				// A failed login is shown under the username field, since the server does not say
				// which field is wrong.
				case AuthenticateError.player_not_found:
					_usernameError.gameObject.SetActive(true);
					_usernameError.text = error.ToText();
					break;
				case AuthenticateError.password_required:
				case AuthenticateError.password_min_length:
				case AuthenticateError.password_max_length:
					_passwordError.gameObject.SetActive(true);
					_passwordError.text = error.ToText();
					break;
				default:
					// Any other code, for example a class code error, has no label on this screen.
					// It is only logged, and both labels stay hidden.
					UnityEngine.Debug.LogError($"Received UNHANDLED error: {error} :: {error.ToText()}");
					break;
			}
		}

		public override void HideErrors()
		{
			_usernameError.gameObject.SetActive(false);
			_passwordError.gameObject.SetActive(false);
		}
	}
}
