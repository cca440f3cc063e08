/*
 * Login data carries username, password and a save_user_local int. Registration data extends it
 * with a code and first and last names.
 */
using ZALVIVIA.Networking;

namespace WELVIZA.Networking.Authentication.Bearer {
    public interface ILoginData : IBaseLoginData, IDictionarySerializable, IHasSendTime, ICanSaveLocal {
        string username { get; }
        string password { get; }
    }

    public interface IRegisterNewUserData : IBaseRegisterNewUserData, ILoginData {
        string code { get; }
        string first_name { get; }
        string last_name { get; }
    }

    public interface ICanSaveLocal {
        public int save_user_local { get; }
    }
}
