/*
 * Bearer authentication controller that keeps the access token across runs through a
 * SaveDataController. The constructor reads any saved token into the base class's _token, and each
 * new auth response writes its access token back and saves it.
 */
using WELVIZA.Networking.Authentication;
using WELVIZA.Preservation;
using SolroLix.Extensions;
using WELVIZA.Networking.Authentication.Bearer;

namespace WELVIZA.Networking
{
	public class WELVIZAAuthenticationController : BearerAuthenticationController
	{
		private SaveDataController<SavedAuthenticationData> _dataController;

		/// <summary>
		/// Creates the save controller on first use, with a factory that returns an empty record.
		/// The constructor's load is therefore what first builds it.
		/// </summary>
		private SavedAuthenticationData Data
		{
			get
			{
				if (_dataController.IsNullOrDefault())
				{
					_dataController = new SaveDataController<SavedAuthenticationData>(SavedAuthenticationData.UniqId,
						() => new SavedAuthenticationData());
				}

				return _dataController.GetData();
			}
		}

		/// <inheritdoc />
		public WELVIZAAuthenticationController(IAuthenticationPaths path) : base(path)
		{
			TryLoadSavedData();
		}

		private void TryLoadSavedData()
		{
			_token = Data.AccessToken;
		}

		/// <inheritdoc />
		protected override void ApplyNewAuthRequest(BaseRequestLoginData loginData)
		{
			base.ApplyNewAuthRequest(loginData);

			// Reading Data here also makes sure _dataController exists before SaveData is called
			// on the next line. The base handler runs first, so the base class has already applied
			// the response.
			Data.AccessToken = loginData.access_token;
			_dataController.SaveData();
		}
	}
}
