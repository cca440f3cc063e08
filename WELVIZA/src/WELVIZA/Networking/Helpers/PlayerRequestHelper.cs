/*
 * Player requests: fetching one's own or another player's profile, one's own detail info and
 * inventory, uploading customization with an avatar image, room customization, and adding or
 * transferring inventory items. Most methods build a request typed by the payload or response
 * class, add form data and queue it on _networkManager. Where no failure callback can be given,
 * errors go only to LogFailure.
 */
using ZALVIVIA.Networking;
using Newtonsoft.Json;
using Proyecto26;
using System;
using UnityEngine;
using UnityEngine.Networking;
using WELVIZA.Networking.ClientData;

namespace WELVIZA.Networking.Helpers
{
    public class PlayerRequestHelper : BaseRequestHelper
    {
        public void GetSelfGlobalInfo(Action<SelfNetworkPlayerData> callback)
        {
            var request = _requestFactory.CreateServerRequest<SelfNetworkPlayerData>();
            // No failure callback is accepted, so the caller is never told when the request fails.
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void GetPlayerGlobalInfo(int playerId, Action<OtherNetworkPlayerData> callback)
        {
            // playerId becomes the id argument of the typed request.
            var request = _requestFactory.CreateServerRequest<OtherNetworkPlayerData>(playerId);
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutSelfCustomization(
            CustomizationSO.CustomizationSaveData customization,
            Texture2D avatar,
            Action<PutMethodAnswer> callback,
            Action<ServerError> failure,
            Action<RequestHelper> LateUpdate = null)
        {
            var request = _requestFactory.CreateServerRequest<PlayerCustomizationData>();
            // Customization is sent as a JSON string in a multipart section. The avatar goes in a
            // separate section as PNG bytes.
            RequestHelperFactory.AddFormSection(request, new MultipartFormDataSection("customization", JsonConvert.SerializeObject(customization)));
            // avatar must not be null, and Unity's EncodeToPNG needs a readable texture.
            RequestHelperFactory.AddFormSection(request, new MultipartFormDataSection("avatar", avatar.EncodeToPNG()));
            if(LateUpdate != null) LateUpdate(request);
            // A null failure falls back to LogFailure, so errors are at least logged.
            _networkManager.AddRequest(request, callback, failure ?? LogFailure);
        }

        /// <summary>
        /// callback defaults to null and is passed to AddRequest as it is.
        /// </summary>
        public void PutSelfRoomCustomization(PlayerRoomCustomizationData customization, Action<PutMethodAnswer> callback = null)
        {
            var request = _requestFactory.CreateServerRequest<PlayerRoomCustomizationData>();
            RequestHelperFactory.AddSimpleForm(request, customization);
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void GetSelfDetailInfo(Action<CharacterDetailInfo> callback, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            // Uses an explicit GET /player/profile descriptor, not a request typed by its response
            // class.
            ServerRequestData serverRequestData = new ServerRequestData()
            {
                Method = HttpMethod.GET,
                Path = "/player/profile",
            };
            var request = _requestFactory.CreateServerRequest(serverRequestData);
            if(LateUpdate != null) LateUpdate(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        public void GetSelfInventory(Action<PlayerInventory> callback)
        {
            var request = _requestFactory.CreateServerRequest<PlayerInventory>();
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutAddToInventory(int itemId, AddToInventoryData data, Action<PutMethodAnswer> callback = null)
        {
            // itemId becomes the id argument of the typed request. The data fields go into the
            // form.
            var request = _requestFactory.CreateServerRequest<AddToInventoryData>(itemId);
            RequestHelperFactory.AddSimpleForm(request, data);
            _networkManager.AddRequest(request, callback, LogFailure);
        }
        public void PutTransferToOtherPlayer(int itemId, TransferInventoryData data, Action<PutMethodAnswer> callback = null)
        {
            // Built the same way as PutAddToInventory, but typed by TransferInventoryData.
            var request = _requestFactory.CreateServerRequest<TransferInventoryData>(itemId);
            RequestHelperFactory.AddSimpleForm(request, data);
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        /// <summary>
        /// Response shape of GET /player/profile.
        /// </summary>
        public class CharacterDetailInfo
        {
            public int player_id { get; set; }
            public string nickname { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string avatar { get; set; }
            public string school { get; set; }
            public string city { get; set; }
            public string class_name { get; set; }
        }
    }
}
