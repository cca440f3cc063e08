using System;

namespace WELVIZA.Networking
{
	/// <summary>
	/// JSON-serialized into PlayerPrefs by WELVIZAAuthenticationControllerCrutched.
	/// </summary>
	[Serializable]
	public class SavedAuthenticationDataCrutched
	{
		public string AccessToken;
		public string RefreshToken;
	}
}
