/*
 * Bundles a prepared RequestHelper with the callbacks for its success and failure answers, holding
 * data only and running nothing.
 */
namespace ZALVIVIA.Networking
{
    using Proyecto26;
    using System;

    public class ServerRequest
    {
        public RequestHelper RequestHelper;

        public Action<ServerAnswer> Success;
        public Action<ServerError> Failure;

        public ServerRequest(RequestHelper requestHelper, Action<ServerAnswer> success, Action<ServerError> failure)
        {
            RequestHelper = requestHelper;
            Failure = failure;
            Success = success;
        }
    }
}
