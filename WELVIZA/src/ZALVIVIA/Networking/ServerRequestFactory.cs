/*
 * Builds RequestHelper instances from a route table keyed by type. The type gives the path
 * template and the HTTP method, and the call's arguments fill in the path.
 */
namespace ZALVIVIA.Networking
{
    using Proyecto26;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ServerRequestFactory : IServerRequestFactory
    {
        private readonly IDictionary<Type, ServerRequestData> _routes;

        public ServerRequestFactory(IDictionary<Type, ServerRequestData> routes)
        {
            _routes = routes;
        }

        public RequestHelper CreateServerRequest<T>(params object[] pathArgs)
        {
            var type = typeof(T);
            // An unregistered type returns null rather than throwing.
            if (!_routes.Keys.Contains(type))
                return null;
            var protoData = _routes[type];
            var requestData = protoData.GetClone();
            return CreateServerRequest(requestData, pathArgs);
        }

        public RequestHelper CreateServerRequest(ServerRequestData requestData, params object[] pathArgs)
        {
            // Path "users/{0}/items" with argument 42 becomes "users/42/items". Called with no
            // arguments, pathArgs is an empty array rather than null, so the path still goes
            // through string.Format.
            var path = pathArgs != null ? string.Format(requestData.Path, pathArgs) : requestData.Path;
            return RequestHelperFactory
                .CreateRequestHelper(path)
                .SetMethod(requestData.Method);
        }
    }
}
