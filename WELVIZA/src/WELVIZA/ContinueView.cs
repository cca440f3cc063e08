/*
 * Screen with continue and log-out buttons. The continue button, wired by the base class, invokes
 * ContinueAction, and the log-out button invokes LogOutAction. ShowError and HideErrors do nothing
 * on this screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;
using WELVIZA.Networking;

namespace WELVIZA
{
	public class ContinueView : AuthenticationView
	{
		[SerializeField] private Button _logOutButton;

		public Action LogOutAction;
		public Action ContinueAction;

		protected override void Start()
		{
			// The base Start must run so that the continue button gets wired to Continue.
			base.Start();
			_logOutButton.AddOnButtonClickSafe(LogOut);
		}

		private void LogOut()
		{
			LogOutAction?.Invoke();
		}

		protected override void Continue()
		{
			ContinueAction?.Invoke();
		}

		public override void ShowError(AuthenticateError error)
		{
			
		}

		public override void HideErrors()
		{
		}
	}
}
