/*
 * Shared base for the request helpers, giving each one the request factory and network manager
 * from the singleton holder, plus a default failure logger.
 */
using ZALVIVIA.Networking;
using UnityEngine;
using SolroLix.Helpers;

namespace WELVIZA.Networking.Helpers
{
    public abstract class BaseRequestHelper
    {
        /// <summary>
        /// Resolved through the singleton holder on each access rather than cached. A helper
        /// created before the holder is ready still works once the holder exists.
        /// </summary>
        protected IServerRequestFactory _requestFactory => SingletonMonoBehaviour<WELVIZANetworkManagerHolder>.Instance.GetRequestFactory();
        protected INetworkManager _networkManager => SingletonMonoBehaviour<WELVIZANetworkManagerHolder>.Instance.GetNetworkManager();

        /// <summary>
        /// Writes the error as code and message joined by a colon. For example, error_code 42 with
        /// message "x" logs "42:x".
        /// </summary>
        protected void LogFailure(ServerError error) => Debug.LogError($"{error.error_code}:{error.message}");
    }
}
