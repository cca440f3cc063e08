using UnityEngine;

namespace WELVIZA.Networking.Authentication {
    /// <summary>
    /// The login and register types are tied to their base data interfaces by constraints.
    /// </summary>
    public interface IAuthenticationController <TRequestHelper, TLoginData, TRegisterData>
    where TLoginData : IBaseLoginData where TRegisterData : IBaseRegisterNewUserData {
        /// <summary>
        /// Returns the request helper, so calls can be chained.
        /// </summary>
        TRequestHelper AddAuthToken(TRequestHelper requestHelper);
        void ApplyRequestLogin(IRequestLoginData loginData);
        TRequestHelper CreateLoginRequest(TLoginData loginData);
        TRequestHelper CreateRegisterRequest(TRegisterData registerNewUserData);
        /// <summary>
        /// HasLoginData reports whether login data is available.
        /// </summary>
        bool HasLoginData();
    }

    /// <summary>
    /// Marks the data sent to log in.
    /// </summary>
    public interface IBaseLoginData {
    }

    /// <summary>
    /// Marks the data sent to register a new user; it logs the user in as well.
    /// </summary>
    public interface IBaseRegisterNewUserData : IBaseLoginData {
    }

    /// <summary>
    /// Marks the server's answer to a login.
    /// </summary>
    public interface IRequestLoginData {
    }

    public interface IAuthenticationPaths {
        string Login { get; }
        string Register { get; }
    }
}
