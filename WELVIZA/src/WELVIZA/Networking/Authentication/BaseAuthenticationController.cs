/*
 * Abstract base for controllers that build login and registration requests. The base versions of
 * CreateLoginRequest and CreateRegisterRequest only store the given credentials in _loginData and
 * return the default request value. Derived classes call them first and then build the real
 * request. Subclasses supply attaching the token, applying a login response and reporting whether
 * login data is held.
 */
using Proyecto26;

namespace WELVIZA.Networking.Authentication
{
    public abstract class BaseAuthenticationController<TRequestHelper, TLoginData, TRegisterData> : IAuthenticationController<TRequestHelper, TLoginData, TRegisterData>
        where TLoginData: IBaseLoginData
        where TRegisterData: TLoginData, IBaseRegisterNewUserData
    {
        protected readonly IAuthenticationPaths _path;
        protected TLoginData _loginData;

        protected BaseAuthenticationController(IAuthenticationPaths path)
        {
            _path = path;
        }
        
        public abstract TRequestHelper AddAuthToken(TRequestHelper requestHelper);
        public abstract void ApplyRequestLogin(IRequestLoginData loginData);

        public virtual TRequestHelper CreateLoginRequest(TLoginData loginData)
        {
            _loginData = loginData;
            return default;
        }

        public virtual TRequestHelper CreateRegisterRequest(TRegisterData registerNewUserData)
        {
            _loginData = (TLoginData)(object)registerNewUserData;
            return default;
        }

        public abstract bool HasLoginData();
    }
}
