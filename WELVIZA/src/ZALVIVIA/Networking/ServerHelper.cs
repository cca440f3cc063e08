/*
 * Maps server status strings and HTTP codes to RequestStatus, and turns exceptions into
 * ServerError values.
 */
namespace ZALVIVIA.Networking
{
    using Newtonsoft.Json;
    using Proyecto26;
    using System;
    using WELVIZA.Networking.ClientData;
    using static WELVIZA.Networking.WELVIZANetworkManager;

    public static class ServerHelper
    {
        public static RequestStatus ConvertToRequestStatus(String message)
        {
            // Matches exact, case-sensitive text, and null or any other string gives NONE.
            switch (message)
            {
                case "success":
                    return RequestStatus.Success;

                case "error":
                    return RequestStatus.Error;

                default:
                    return RequestStatus.NONE;
            }
        }

        public static RequestStatus ConvertToRequestStatus(this long code)
        {
            // 200 and 201 count as success, while 400, 401 and 404 count as error. Any other code,
            // such as 500 or 302, gives NONE.
            switch (code)
            {
                case 200:
                case 201:
                    return RequestStatus.Success;

                case 400:
                case 401:
                case 404:
                    return RequestStatus.Error;

                default:
                    return RequestStatus.NONE;
            }
        }

        public static ServerError CreateError(Exception err)
        {
            // For any exception this default carries the exception's message and the status
            // "error".
            ServerError serverError = new ServerError { message = err.Message, status = "error"};
            // Other exception types return the default unchanged.
            if (err is RequestException ex)
            {
                // For a request error, the response body replaces the default error. The server's
                // error_code becomes the message, and the HTTP status becomes error_code, so 401
                // becomes "401".
                // An answer without a JSON body (no connection) keeps the default error.
                try { serverError = JsonConvert.DeserializeObject<ServerError>(ex.Response) ?? serverError; }
                catch (JsonException) { }
                serverError.message = serverError.error_code ?? "";
                serverError.error_code = $"{ex.StatusCode}";

                // An empty message here means the body had no error_code, and a response naming an
                // expired token is then reported as not_authenticated.
                if (String.IsNullOrEmpty(serverError.message)
                    && ex.Response.Contains("Access denied. Reason: Invalid token. Reason: Expired token"))
                {
                    serverError.message = WELVIZA.Networking.WELVIZANetworkManager.ServerErrorTypes.not_authenticated.ToString();
                }
            }
            return serverError;
        }
    }
}
