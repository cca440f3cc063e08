using System;
using Proyecto26;

namespace ZALVIVIA.Networking
{
    /// <summary>
    /// Queues requests and answers each with success (the deserialized body) or failure.
    /// </summary>
    public interface INetworkManager
    {
        event Action<float> onProgress;
        event Action<bool> onLoading;

        void AddRequest<T>(RequestHelper requestData, Action<T> success, Action<ServerError> failure = null);
    }
}
