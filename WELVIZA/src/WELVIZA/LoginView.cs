/*
 * Login screen. On continue it packs the entered username and password, together with the
 * save-user toggle, into a LoginData and passes it to StartAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Networking.Authentication.Bearer;

namespace WELVIZA
{
	public class LoginView : LoginPasswordAuthenticationView
	{
		[SerializeField] protected Toggle _saveUser;

		public Action<ILoginData> StartAction { get; set; }
		
		protected override void Continue()
		{
			// The toggle is sent as the integer 1 or 0, not as a bool. A null StartAction means
			// the click has no effect.
			LoginData data = new LoginData
			{
				username = _username.text,
				password = _password.text,
				save_user_local = _saveUser.isOn ? 1 : 0
			};

			StartAction?.Invoke(data);
		}
	}
}
