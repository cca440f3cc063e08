/*
 * Gift transfers between players: listing pending transfer requests, accepting one by transaction
 * id and creating one for a target player. Each method builds an explicit ServerRequestData, adds
 * its form fields as strings, passes the request to the optional LateUpdate hook and queues it on
 * _networkManager with the caller's callbacks.
 */
using ZALVIVIA.Networking;
using Proyecto26;
using System;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Windows.StudentSeating;

namespace WELVIZA.Networking.Helpers
{
    public class PresentRequestHelper : BaseRequestHelper
    {
        public void GetMyGifts(Action<IEnumerable<GiftTransaction>> callback, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            ServerRequestData data = new ServerRequestData()
            {
                Method = HttpMethod.GET,
                Path = "/player/inventory/transfer-requests"
            };
            // Has no form fields, so LateUpdate gets the bare GET request.
            RequestHelper request = _requestFactory.CreateServerRequest(data);
            if (LateUpdate != null) LateUpdate(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        public void CollectGift(int transactionId, Action<PutMethodAnswer> callback, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            ServerRequestData data = new ServerRequestData()
            {
                Method = HttpMethod.POST,
                Path = "/player/inventory/acquire-transfer-request"
            };
            RequestHelper request = _requestFactory.CreateServerRequest(data);
            // The transaction id is sent as its decimal string, for example 42 becomes "42".
            RequestHelperFactory.AddSimpleForm(request, "transaction_id", transactionId.ToString());
            if (LateUpdate != null) LateUpdate(request);

            _networkManager.AddRequest(request, callback, failure);
        }

        public void SendGift(int targetPlayerId, int itemId, int itemAmount, Action<PutMethodAnswer> callback, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            ServerRequestData data = new ServerRequestData()
            {
                Method = HttpMethod.POST,
                Path = "/player/inventory/create-transfer-request"
            };
            RequestHelper request = _requestFactory.CreateServerRequest(data);
            // The target player, amount and item are sent as three string fields, with the item id
            // under the name "ingame_id".
            RequestHelperFactory.AddSimpleForm(request, "target_player_id", targetPlayerId.ToString());
            RequestHelperFactory.AddSimpleForm(request, "amount", itemAmount.ToString());
            RequestHelperFactory.AddSimpleForm(request, "ingame_id", itemId.ToString());

            // Runs after all three fields are added, so the hook sees the complete form.
            if (LateUpdate != null) LateUpdate(request);

            _networkManager.AddRequest(request, callback, failure);
        }

        /// <summary>
        /// One pending transfer in the GetMyGifts list: transaction id, item id, amount and the
        /// other player as a ClassMate.
        /// </summary>
        public class GiftTransaction
        {
            public int transaction_id { get; set; }
            public int ingame_id { get; set; }
            public int amount { get; set; }
            public ClassMate player { get; set; }
        }
    }
}
