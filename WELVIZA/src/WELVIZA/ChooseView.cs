/*
 * Relays the login and register button clicks to the LoginAction and RegisterAction delegates that
 * an owner assigns. A click when no delegate is set does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA
{
	public class ChooseView : BaseMonoBehaviour
	{
		[SerializeField] private Button _loginButton;
		[SerializeField] private Button _registerButton;

		public Action LoginAction;
		public Action RegisterAction;
		
		private void Start()
		{
			_loginButton.AddOnButtonClickSafe(Login);
			_registerButton.AddOnButtonClickSafe(Register);
		}

		private void Login()
		{
			LoginAction?.Invoke();
		}

		private void Register()
		{
			RegisterAction?.Invoke();
		}
	}
}
