/*
 * Bearer authentication controller that stores its tokens as JSON in PlayerPrefs, under the key
 * SavedAuthenticationDataCrutched. The constructor loads the saved access token into _token. Each
 * new auth response then either saves the access and refresh tokens or deletes the key, depending
 * on the save_user_local flag in the base class's login data.
 */
using System;
using UnityEngine;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;
using WELVIZA.Preservation;
using Newtonsoft.Json;
using SolroLix.Extensions;

namespace WELVIZA.Networking
{
	public class WELVIZAAuthenticationControllerCrutched : BearerAuthenticationController
	{
		/// <inheritdoc />
		public WELVIZAAuthenticationControllerCrutched(IAuthenticationPaths path) : base(path)
		{
			TryLoadSavedData();
		}

		private void TryLoadSavedData()
		{
			// A null result from Load leaves the token null instead of throwing.
			_token = Load()?.AccessToken;
		}

		/// <inheritdoc />
		protected override void ApplyNewAuthRequest(BaseRequestLoginData loginData)
		{
			base.ApplyNewAuthRequest(loginData);

			// A value above 0, such as the 1 that a checked toggle gives, keeps the tokens for
			// later runs. Otherwise the key is removed, so tokens saved earlier are dropped.
			if (_loginData.save_user_local > 0)
			{
				Save(new SavedAuthenticationDataCrutched()
				{
					AccessToken = loginData.access_token,
					RefreshToken = loginData.refresh_token
				});
			}
			else
			{
				PlayerPrefs.DeleteKey(nameof(SavedAuthenticationDataCrutched));
			}
		}

		private void Save(SavedAuthenticationDataCrutched data)
		{
			PlayerPrefs.SetString(nameof(SavedAuthenticationDataCrutched), JsonConvert.SerializeObject(data));
		}

		/// <summary>
		/// Any exception thrown while deserializing the stored string is swallowed and null is
		/// returned.
		/// </summary>
		private SavedAuthenticationDataCrutched Load()
		{
			try
			{
				return JsonConvert.DeserializeObject<SavedAuthenticationDataCrutched>(
					PlayerPrefs.GetString(nameof(SavedAuthenticationDataCrutched)));
			}
			catch (Exception)
			{
			}

			return null;
		}
	}
}
