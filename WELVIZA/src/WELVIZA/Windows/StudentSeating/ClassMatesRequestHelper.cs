/*
 * Fetches the player's class list with a GET to /player/class and defines the ClassMates and
 * ClassMate shapes it is read into. GetClassmates builds the request and lets an optional
 * LateUpdate callback adjust it. It then queues the request with the network manager along with
 * the success and failure callbacks.
 */
using System;
using System.Collections.Generic;
using ZALVIVIA.Networking;
using Proyecto26;
using WELVIZA.Networking.Helpers;

namespace WELVIZA.Windows.StudentSeating
{
    public class ClassMatesRequestHelper : BaseRequestHelper
    {
        public struct CurrencyData : IDictionarySerializable
        {
            public int amount;
        }

        public void GetClassmates(Action<ClassMates> callback, Action<ServerError> failure,
            Action<RequestHelper> LateUpdate = null)
        {
            var requestData = CreateClassMatesRequest();
            var request = _requestFactory.CreateServerRequest(requestData);

            // Runs before the request is queued, so any change made here applies to the request
            // that is sent.
            LateUpdate?.Invoke(request);

            _networkManager.AddRequest(request, callback, failure);
        }

        private ServerRequestData CreateClassMatesRequest()
        {
            return new ServerRequestData
            {
                Method = HttpMethod.GET,
                Path = $"/player/class"
            };
        }
    }

    /// <summary>
    /// One classmate entry; other code compares player_id with PlayerProfile.PlayerId to find the
    /// local player.
    /// </summary>
    public class ClassMate
    {
        public int player_id { get; set; }
        public string nickname { get; set; }
        public string avatar { get; set; }
    }

    public class ClassMates
    {
        public List<ClassMate> players { get; set; }
    }
}
