/*
 * Mutable value type holding the login and register endpoint paths used when building requests.
 */
using WELVIZA.Networking.Authentication;

namespace WELVIZA.Networking.Authentication.Bearer
{
    public struct AuthenticationPaths : IAuthenticationPaths
    {
        public string Login { get; set; }
        public string Register { get; set; }
    }
}
