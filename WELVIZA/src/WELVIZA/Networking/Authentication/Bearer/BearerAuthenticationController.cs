/*
 * Bearer-token authentication. Login and register requests are built as POST forms to the
 * configured paths, each with a UTC "local_datetime" field followed by the credential fields.
 * ApplyRequestLogin stores the access token from a login response, and AddAuthToken later sends it
 * as an "Authorization: Bearer <token>" header. Building either request clears the stored token,
 * so HasLoginData stays false until a new response is applied.
 */
using ZALVIVIA.Networking;
using Proyecto26;

using System;

namespace WELVIZA.Networking.Authentication.Bearer
{
    public class BearerAuthenticationController : BaseAuthenticationController<RequestHelper, ILoginData, IRegisterNewUserData>
    {
        private const string AUTHORIZATION_HEADER_KEY_NAME = "Authorization";
        private const string BEARER_AUTHENTICATION_TEMPLATE = "Bearer {0}";

        protected string _token = string.Empty;

        public BearerAuthenticationController(IAuthenticationPaths path) : base(path) { }

        public override void ApplyRequestLogin(IRequestLoginData loginData)
        {
            // Any IRequestLoginData that is not a BaseRequestLoginData makes this cast throw
            // InvalidCastException.
            ApplyNewAuthRequest((BaseRequestLoginData)loginData);
        }

        public override RequestHelper CreateLoginRequest(ILoginData loginData)
        {
            base.CreateLoginRequest(loginData);

            RequestHelper request = CreateRequest(_path.Login);

            // The base call has just set _loginData to loginData, so both hold the same
            // credentials here.
            RequestHelperFactory.AddSimpleForm(request, _loginData);

            ClearData();

            return request;
        }

        public override RequestHelper CreateRegisterRequest(IRegisterNewUserData data)
        {
            base.CreateRegisterRequest(data);

            RequestHelper request = CreateRequest(_path.Register);

            RequestHelperFactory.AddSimpleForm(request, data);

            ClearData();

            return request;
        }

        public override bool HasLoginData()
        {
            // Treats both null (as set by ClearData) and empty (the initial value) as not logged
            // in.
            return !string.IsNullOrEmpty(_token);
        }

        private void ClearData()
        {
            _token = null;
        }

        public override RequestHelper AddAuthToken(RequestHelper requestHelper)
        {
            // For example, the token "abc" gives the header value "Bearer abc". A null or empty
            // token still adds the header, with nothing after "Bearer ".
            return RequestHelperFactory.AddHeader(requestHelper, AUTHORIZATION_HEADER_KEY_NAME, string.Format(BEARER_AUTHENTICATION_TEMPLATE, _token));
        }

        private RequestHelper CreateRequest(string path)
        {
            // Calls run from the inside out: create the request for the path, set it to POST, then
            // add the timestamp field.
            return RequestHelperFactory.AddSimpleForm(
                RequestHelperFactory.SetMethod(
                RequestHelperFactory.CreateRequestHelper(path)
                , HttpMethod.POST)
                , "local_datetime", CustomTimeFormats.Rfc3339DateTime.ToString(DateTime.UtcNow)
                );
        }

        protected virtual void ApplyNewAuthRequest(BaseRequestLoginData loginData)
        {
            // Only the access token is kept. The response's refresh_token is not stored.
            _token = loginData.access_token;
        }
    }
}
