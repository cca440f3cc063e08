using Proyecto26;

namespace ZALVIVIA.Networking
{
    /// <summary>
    /// Builds a request from the template registered for a data type, or from a given template.
    /// </summary>
    public interface IServerRequestFactory
    {
        RequestHelper CreateServerRequest<T>(params object[] pathArgs);

        RequestHelper CreateServerRequest(ServerRequestData requestData, params object[] pathArgs);
    }
}
