using System;
using System.Collections.Generic;
using ZALVIVIA.Networking;

namespace WELVIZA.Networking
{
    /// <summary>
    /// RequestRoutes maps a request type to its request data.
    /// </summary>
    public interface INetworkConfig {
        IDictionary<Type, ServerRequestData> RequestRoutes { get; }
        string AuthenticationPath { get; }
        string BaseUri { get; }
    }
}
