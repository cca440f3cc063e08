/*
 * NetworkManager subclass that sets the request base URI, adds the auth token to each request
 * before it is sent, and reacts to server errors. On an error it trims the request queue, turns
 * the error message into a ServerErrorTypes value, and sends the game back to a fixed scene. After
 * that it refuses new requests for two seconds and, when a SceneManager exists, until that scene
 * reports it has loaded. Errors that name a login or register form field skip the scene change.
 * Callers read the recorded error once through GetLastError.
 */
using System;
using System.Collections;
using ZALVIVIA.Networking;
using Proyecto26;
using UnityEngine;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;
using WELVIZA.Messages;
using SolroLix.Helpers;
using SolroLix.Extensions;

namespace WELVIZA.Networking
{
	public class WELVIZANetworkManager : NetworkManager
	{
		/// <summary>
		/// Member names double as server message strings, because the error message is parsed into
		/// this enum by name. NONE means no error is pending, and internet_connection and
		/// unpredicted_error are also set locally.
		/// </summary>
		public enum ServerErrorTypes
		{
			NONE = 0,
			not_authenticated = 100,
			login_reauthenticate = 101,
			under_maintenance = 102,
			transaction_is_already_acquired = 301,
			internet_connection = 500,
			unpredicted_error = 1000,
		}

		private readonly IAuthenticationController<RequestHelper, ILoginData, IRegisterNewUserData> _authentication;

		/// <summary>
		/// Read-and-clear: a second call returns NONE until another error is recorded.
		/// </summary>
		public ServerErrorTypes GetLastError()
		{
			ServerErrorTypes result = _lastErrorDescription;
			_lastErrorDescription = ServerErrorTypes.NONE;
			return result;
		}

		/// <summary>
		/// Starts at negative infinity so that the delay check passes before any error has
		/// happened.
		/// </summary>
		private float _lastErrorTime = float.NegativeInfinity;
		/// <summary>
		/// Delay in seconds after an error during which new requests are refused.
		/// </summary>
		private float _ignoreRequestAfterErrorDelay = 2;
		/// <summary>
		/// Set while the fixed scene is loading after an error, and cleared by the scene-loaded
		/// subscription.
		/// </summary>
		private bool _ignoreRequestAfterError;
		private IDisposable _disposable;

		private ServerErrorTypes _lastErrorDescription;
		private ServerError _lastError;

		/// <summary>
		/// Sets the base URI before any request is built, which is why the config must supply it
		/// first.
		/// </summary>
		public WELVIZANetworkManager(MonoBehaviour holder,
			IAuthenticationController<RequestHelper, ILoginData, IRegisterNewUserData> authenticationController,
			string baseUri) : base(holder)
		{
			RequestHelperFactory.SetBaseUri(baseUri);
			_authentication = authenticationController;
		}

		public override void AddRequest<T>(RequestHelper requestData, Action<T> success,
			Action<ServerError> failure = null)
		{
			// Example: after an error at time 10.0, a request at 11.5 is refused because 11.5 <
			// 12.0, while one at 12.0 goes through unless the flag is still set. A refused request
			// gets the last recorded error through failure and never reaches the queue.
			if (_ignoreRequestAfterError || Time.realtimeSinceStartup < _lastErrorTime + _ignoreRequestAfterErrorDelay)
			{
				Debug.LogError($"[{this.GetType()}] Ignore Adding NEW request. Still waiting delay after error");

				if (failure != null)
				{
					failure(_lastError);
				}

				return;
			}

			base.AddRequest(requestData, success, failure);
		}

		protected override void ProcessingServerError(ServerError error)
		{
			// Reset first, so only code "0" presets a description before the message is parsed.
			_lastErrorDescription = ServerErrorTypes.NONE;
			switch (error.error_code)
			{
				// Code "0" is treated as a lost connection. The whole queue is dropped, and the
				// description stays internet_connection whatever the message says.
				case "0":
					Log($"Get Server Error [{error.error_code}::{error.message}]. <color=red>Clear Queue</color>", LogType.Error);
					GetQueue().Clear();
					_lastErrorDescription = ServerErrorTypes.internet_connection;
					break;
				// A 401 drops the whole queue but leaves the description to the message parsing
				// below.
				case "401":
					Log($"Get Server Error [{error.error_code}::{error.message}]. <color=red>Clear Queue</color>", LogType.Error);
					GetQueue().Clear();
					break;
				case "400":
				case "404":
				case "413":
				case "422":
				// Other codes drop only the request that failed, and let the rest go on.
				default:
					Log($"Get Server Error [{error.error_code}::{error.message}]. " +
					    $"Remove from Queue [{_lastRequest.RequestHelper.Uri}]", LogType.Error);
					RemoveFromQueue();
					break;
			}

			// A field error of the login or register form is shown by the form itself.
			if (Enum.TryParse(error.message, out AuthenticateError _)) return;

			// Example: code "401" with the message login_reauthenticate gives
			// login_reauthenticate, while a message that names no member gives unpredicted_error.
			if (_lastErrorDescription == ServerErrorTypes.NONE 
			    && !Enum.TryParse(error.message, out _lastErrorDescription))
			{
				_lastErrorDescription = ServerErrorTypes.unpredicted_error;
			}
			
			// The error and the time are recorded before the scene change, and AddRequest uses
			// both to refuse and answer new requests.
			_lastError = error;
			_lastErrorTime = Time.realtimeSinceStartup;
			RunDefaultScene();
		}

		/// <summary>
		/// If a SceneManager exists, it blocks requests, loads the fixed scene and subscribes to
		/// the scene-loaded message. The block is lifted, and the subscription disposed, only when
		/// the loaded scene's Id matches. Without a SceneManager, it passes the description to a
		/// MainMenu in the scene, if one is found.
		/// </summary>
		private void RunDefaultScene()
		{
			int mainMenuSceneId = 194;
			if (!SceneManager.Instance.IsNullOrDefault())
			{
				_ignoreRequestAfterError = true;
				SceneManager.Instance.LoadScene(mainMenuSceneId, null);
				_disposable = MessageUtility.Subscribe<LoadedSceneMessage>((message) =>
				{
					// Loads of other scenes are ignored, and the subscription stays active.
					if (message.GameSceneSO.Id != mainMenuSceneId)
					{
						return;
					}
					_disposable?.Dispose();
					_disposable = null;
					_ignoreRequestAfterError = false;
				});
			}
			else
			{
				var mainMenu = GameObject.FindObjectOfType<MainMenu>();
				mainMenu?.CheckError(_lastErrorDescription);
			}
		}

		/// <summary>
		/// The token is attached before the base class sends the request, so every queued request
		/// carries the current auth token.
		/// </summary>
		protected override IEnumerator WaitRequest(RequestHelper requestHelper)
		{
			_authentication.AddAuthToken(requestHelper);

			return base.WaitRequest(requestHelper);
		}
	}
}
