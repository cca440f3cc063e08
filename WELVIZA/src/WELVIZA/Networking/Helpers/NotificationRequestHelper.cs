/*
 * Fetches the player's alert notifications and tells the server to remove one by key. Both
 * requests are built from fixed paths through the shared factory. The caller may adjust each one
 * before it is queued with the caller's callbacks.
 */
using System.Collections.Generic;
using ZALVIVIA.Networking;
using System;

namespace WELVIZA.Networking.Helpers
{
    public class NotificationRequestHelper : BaseRequestHelper
    {
        public void GetNotifications(Action<IEnumerable<NotificationData>> callback, Action<ServerError> failure, Action<Proyecto26.RequestHelper> LateUpdate = null)
        {
            var serverRequestData = new ServerRequestData
            {
                Method = HttpMethod.GET,
                Path = "/player/notifications/alerts"
            };

            var request = _requestFactory.CreateServerRequest(serverRequestData);

            LateUpdate?.Invoke(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        public void MarkAsReadNotification(string key, Action<PutMethodAnswer> callback, Action<ServerError> failure, Action<Proyecto26.RequestHelper> LateUpdate = null)
        {
            var serverRequestData = new ServerRequestData
            {
                Method = HttpMethod.POST,
                Path = "/player/notifications/alerts/delete"
            };

            var request = _requestFactory.CreateServerRequest(serverRequestData);

            // The key is sent in a form field named "type". The server identifies the alert by
            // that value, not by the path.
            RequestHelperFactory.AddSimpleForm(request, "type", key);

            LateUpdate?.Invoke(request);
            _networkManager.AddRequest(request, callback, failure);
        }
    }
}
