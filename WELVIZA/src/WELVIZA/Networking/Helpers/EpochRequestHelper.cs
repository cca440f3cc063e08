/*
 * Wraps the epoch endpoints: fetching the list and a single epoch, pushing progress, completion,
 * enemy and customization state, and reading other players' epoch state. Except for the list,
 * every request is built by the factory from a data type and an epoch id. Put methods attach their
 * data as a simple form. Only the two Get methods that take a failure callback report errors to
 * the caller; the rest route failures to LogFailure, where they are only logged.
 */
using ZALVIVIA.Networking;
using System;
using static WELVIZA.Networking.Helpers.EpochRequestHelper;

namespace WELVIZA.Networking.Helpers
{
    public class EpochRequestHelper : BaseRequestHelper
    {
        /// <summary>
        /// Unlike the other methods, it builds the request from an explicit GET path with no epoch
        /// id.
        /// </summary>
        public void GetEpochsList(Action<EpochList> success, Action<ServerError> failure, Action<Proyecto26.RequestHelper> lateUpdate = null)
        {
            ServerRequestData epochListRequestData = new ServerRequestData
            {
                Method = HttpMethod.GET,
                Path = "/epoches"
            };

            var request = _requestFactory.CreateServerRequest(epochListRequestData);

            lateUpdate?.Invoke(request);

            _networkManager.AddRequest(request, success, failure);
        }

        public void GetEpochData(int epochId, Action<EpochData> success, Action<ServerError> failure, Action<Proyecto26.RequestHelper> LateUpdate = null)
        {
            // The generic type argument, not a path written here, decides which request the
            // factory builds for this epoch id.
            var request = _requestFactory.CreateServerRequest<EpochData>(epochId);

            LateUpdate?.Invoke(request);

            _networkManager.AddRequest(request, success, failure);
        }

        public void PutEpochProgress(int epochId, EpochProgressData data, Action<PutMethodAnswer> callback = null)
        {
            // The same type argument is used here for both the request and the form data, unlike
            // the room and customization puts further down.
            var request = _requestFactory.CreateServerRequest<EpochProgressData>(epochId);
            RequestHelperFactory.AddSimpleForm(request, data);

            // Failures are only logged. The optional callback is the caller's only signal, and
            // only on success.
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutEpochCompleted(int epochId, EpochCompletedData data, Action<PutMethodAnswer> callback = null)
        {
            var request = _requestFactory.CreateServerRequest<EpochCompletedData>(epochId);
            RequestHelperFactory.AddSimpleForm(request, data);

            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutEpochEnemyAlive(int epochId, EpochEnemyAliveData data, Action<PutMethodAnswer> callback = null)
        {
            var request = _requestFactory.CreateServerRequest<EpochEnemyAliveData>(epochId);
            RequestHelperFactory.AddSimpleForm(request, data);

            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutRoomCustomization(int epochId, PlayerRoomCustomizationData data, Action<PutMethodAnswer> callback = null)
        {
            // Built as an EpochRoomState request, the same as PutRoomState. This method differs
            // only in the answer type its callback receives.
            var request = _requestFactory.CreateServerRequest<EpochRoomState>(epochId);
            RequestHelperFactory.AddSimpleForm(request, data);

            _networkManager.AddRequest(request, callback, LogFailure);
        }

        /// <summary>
        /// Has no failure callback. On error the callback is not called, and the error is only
        /// logged.
        /// </summary>
        public void GetPlayersEpochState(int epochId, Action<PlayersWithEpochData> callback)
        {
            var request = _requestFactory.CreateServerRequest<PlayersWithEpochData>(epochId);

            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutPlayerCustomization(int epochId, PlayerCustomizationData data, Action<PutMethodAnswer> callback = null)
        {
            // Sends PlayerCustomizationData through an EpochCustomization request; the type
            // argument and the form type differ.
            var request = _requestFactory.CreateServerRequest<EpochCustomization>(epochId);
            RequestHelperFactory.AddSimpleForm(request, data);
            _networkManager.AddRequest(request, callback, LogFailure);
        }

        public void PutRoomState(int epochId, PlayerRoomCustomizationData data, Action<PlayersWithEpochData> callback)
        {
            // Same request as PutRoomCustomization, but the answer is handed back as
            // PlayersWithEpochData, and a callback must be supplied.
            var request = _requestFactory.CreateServerRequest<EpochRoomState>(epochId);
            RequestHelperFactory.AddSimpleForm(request, data);
            _networkManager.AddRequest(request, callback, LogFailure);
        }
    }
}
