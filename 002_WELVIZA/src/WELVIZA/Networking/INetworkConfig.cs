using System;
using System.Collections.Generic;
using ZALVIVIA.Networking;

namespace WELVIZA.Networking
{
    /// <summary>
    /// RequestDates maps a request type to its request data.
    /// </summary>
    public interface INetworkConfig {
        IDictionary<Type, ServerRequestData> RequestDates { get; }
        string AuthenticationAuthenticationPath { get; }
        string BaseUri { get; }
    }
}
