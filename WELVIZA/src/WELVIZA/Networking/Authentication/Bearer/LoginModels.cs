/*
 * Authentication form models. LoginData holds credentials, send time and a save-locally flag.
 * RegisterUserData adds registration fields. BaseRequestLoginData receives the access and refresh
 * tokens from the server.
 */
using ZALVIVIA.Networking;

namespace WELVIZA.Networking.Authentication.Bearer
{
    public class LoginData : ILoginData, IDictionarySerializable, IHasSendTime, ICanSaveLocal
    {
        public string username { get; set; }
        public string password { get; set; }
        public string local_datetime { get; set; }

        public int save_user_local { get; set; }
    }

    public class RegisterUserData : LoginData, IRegisterNewUserData
    {
        public string code { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }

        /// <summary>
        /// Hides the base property with a getter that always returns 1. Code reading through a
        /// LoginData-typed reference still sees the base value.
        /// </summary>
        public new int save_user_local { get => 1; }
    }

    public class BaseRequestLoginData : IRequestLoginData
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
    }
}
