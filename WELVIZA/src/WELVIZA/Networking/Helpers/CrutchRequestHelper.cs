/*
 * Loads and saves a player's global data. The first pair of methods builds typed server requests
 * with the fixed epochId. The newer pair builds explicit GET /player and PUT /player/set-raw-data
 * requests. Each method creates its request, adds any form fields, passes the request to the
 * optional LateUpdate callback and then queues it on _networkManager with the success and failure
 * callbacks.
 */
using ZALVIVIA.Networking;
using Proyecto26;
using System;
using System.Collections.Generic;
using WELVIZA.Networking.ClientData;

namespace WELVIZA.Networking.Helpers
{
    public class CrutchRequestHelper : BaseRequestHelper
    {
        /// <summary>
        /// Passed as the id argument to both typed epoch requests.
        /// </summary>
        public const int epochId = 1629;

        public void GetGlobalInfo(Action<EpochData> success, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            var request = _requestFactory.CreateServerRequest<EpochData>(epochId);
            // Runs after the request is built and before it is queued, so the caller can still
            // change the request.
            if(LateUpdate != null) LateUpdate(request);
            _networkManager.AddRequest(request, success, failure);
        }

        public void SendGlobalInfo(
            PlayerCustomizationData data,
            Action<OtherNetworkPlayerData> callback,
            Action<ServerError> failure,
            Action<RequestHelper> LateUpdate = null)
        {
            var request = _requestFactory.CreateServerRequest<EpochCustomization>(epochId);
            // Form fields come from the customization data and are added before LateUpdate can
            // change the request.
            RequestHelperFactory.AddSimpleForm(request, data);
            if(LateUpdate != null) LateUpdate(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        /// <summary>
        /// Response shape of GET /player. Unlike NetworkPlayerData, room is an untyped list, and
        /// the response also carries names and raw_data strings.
        /// </summary>
        public struct LoadData : IDictionarySerializable
        {
            public int player_id { get; set; }
            public string nickname { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            public CustomizationSO.CustomizationSaveData customization { get; set; }
            public List<object> room { get; set; }
            public string avatar { get; set; }
            public List<string> raw_data { get; set; }
        }

        /// <summary>
        /// Payload for set-raw-data. It holds public fields, not properties.
        /// </summary>
        public struct SaveData : IDictionarySerializable
        {
            public int ingame_id;
            public string data;
        }

        public void GetGlobalInfoNew(Action<LoadData> success, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            var request = _requestFactory.CreateServerRequest(GetLoadRequestData());
            if(LateUpdate != null) LateUpdate(request);
            _networkManager.AddRequest(request, success, failure);
        }

        /// <summary>
        /// The overload is chosen by the type of data: SaveData goes to PUT /player/set-raw-data,
        /// and PlayerCustomizationData goes to the epoch request above.
        /// </summary>
        public void SendGlobalInfo(
            SaveData data,
            Action<OtherNetworkPlayerData> callback,
            Action<ServerError> failure,
            Action<RequestHelper> LateUpdate = null)
        {
            var request = _requestFactory.CreateServerRequest(GetSaveRequestData());
            RequestHelperFactory.AddSimpleForm(request, data);
            if(LateUpdate != null) LateUpdate(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        /// <summary>
        /// Returns a new descriptor on each call, so changes made to one request's data do not
        /// reach the next.
        /// </summary>
        private ServerRequestData GetSaveRequestData()
        {
            return new ServerRequestData
            {
                Method = HttpMethod.PUT,
                Path = "/player/set-raw-data"
            };
        }
        private ServerRequestData GetLoadRequestData()
        {
            return new ServerRequestData
            {
                Method = HttpMethod.GET,
                Path = "/player"
            };
        }
    }
}
