/*
 * Login request payload that adds network player data to BaseRequestLoginData.
 */
using WELVIZA.Networking.Authentication.Bearer;

namespace WELVIZA.Networking
{
    public class RequestLoginData : BaseRequestLoginData
    {
        public  ClientData.NetworkPlayerData   player            { get; set; }
    }
}
