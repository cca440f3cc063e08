/*
 * Sends the register and login requests and hands each successful answer to the authentication
 * controller before the caller sees it. Both public methods ask the controller for a ready
 * request, let the caller adjust it, then queue it on the shared network manager. A successful
 * answer goes first to ApplyLoginData and then to the caller's success callback. Failures go
 * straight to the caller's failure callback without any local handling.
 */
using System;
using System.Linq;
using WELVIZA.MasterGame;
using WELVIZA.Networking.ClientData;
using Proyecto26;
using ZALVIVIA.Networking;
using WELVIZA.Preservation;
using WELVIZA.Networking.Authentication;
using WELVIZA.Networking.Authentication.Bearer;
using SolroLix.Helpers;
using SolroLix.Extensions;
using UnityEngine;
using static CustomizationSO;

namespace WELVIZA.Networking.Helpers
{
    /// <summary>
    /// Holds no state of its own. The authentication controller and network manager are looked up
    /// through the singleton holder each time they are used.
    /// </summary>
    public class AuthenticateRequestHelper : BaseRequestHelper
    {
        /// <summary>
        /// Read again from the singleton holder on every access. The request builder and
        /// ApplyLoginData therefore work with whatever controller the holder returns at that
        /// moment.
        /// </summary>
        private IAuthenticationController<RequestHelper, ILoginData, IRegisterNewUserData> _authentication => SingletonMonoBehaviour<WELVIZANetworkManagerHolder>.Instance.GetAuthenticationController();

        /// <summary>
        /// The answer type is fixed to RequestLoginData and is handed back to the caller as
        /// IRequestLoginData. A missing success callback is allowed because of the null-conditional
        /// call.
        /// </summary>
        public void Register(IRegisterNewUserData loginData, Action<IRequestLoginData> success, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            var request = _authentication.CreateRegisterRequest(loginData);

            // Runs after the controller has built the request and before it is queued. Changes the
            // caller makes here, such as extra headers, are part of what is sent.
            LateUpdate?.Invoke(request);

            _networkManager.AddRequest<RequestLoginData>(request, (RequestLoginData data) =>
            {
                // Runs before the caller's callback, so the controller already has the new login
                // data when success is invoked.
                ApplyLoginData(data);
                success?.Invoke(data);
            }, failure);
        }

        /// <summary>
        /// Same flow as Register, except the controller builds a login request from ILoginData
        /// instead of a registration request.
        /// </summary>
        public void Login(ILoginData loginData, Action<IRequestLoginData> success, Action<ServerError> failure, Action<RequestHelper> LateUpdate = null)
        {
            var request = _authentication.CreateLoginRequest(loginData);

            LateUpdate?.Invoke(request);

            _networkManager.AddRequest<RequestLoginData>(request, (RequestLoginData data) =>
            {
                ApplyLoginData(data);
                success?.Invoke(data);
            }, failure);
        }

        /// <summary>
        /// Single point where a successful register or login answer reaches the authentication
        /// controller.
        /// </summary>
        private void ApplyLoginData(RequestLoginData loginData)
        {
            _authentication.ApplyRequestLogin(loginData);
        }

        private void ApplyCustomization(CustomizationSaveData customization)
        {
            if (customization.IsNullOrDefault())
            {
                return;
            }

            var customizationPreservation = new SaveDataController<CustomizationSaveData>(CustomizationSaveData.UniqId, () => new CustomizationSaveData());

            CustomizationSaveData newData = new CustomizationSaveData();
            newData.Gender = customization.Gender;

            newData.epochSelectedCustomization = new System.Collections.Generic.List<CustomizationSO.EpochCustomizationData>();

            foreach (var selectionData in customization.epochSelectedCustomization)
            {
                newData.epochSelectedCustomization.Add(new CustomizationSO.EpochCustomizationData()
                {
                    EpochId = selectionData.EpochId,
                    Cloth = selectionData.Cloth,
                    Eyes = selectionData.Eyes,
                    Hair = selectionData.Hair,
                    BaseSkin = selectionData.BaseSkin
                });
            }

            newData.openAssets = new System.Collections.Generic.List<CustomizationSO.CustomizationData>();

            if (customization.openAssets != null)
            {
                foreach (var openAsset in customization.openAssets)
                {
                    newData.openAssets.Add(new CustomizationSO.CustomizationData()
                    {
                        ID = openAsset.ID,
                        gender = openAsset.gender,
                        path = openAsset.path,
                        slot = openAsset.slot,
                        status = openAsset.status
                    });
                }
            }

            customizationPreservation.SetData(newData);
        }

        private void ApplyFurnitureData(System.Collections.Generic.IEnumerable<MasterRoomFurnitureData> roomData)
        {
            if (roomData.IsNullOrDefault())
            {
                return;
            }

            if(!roomData.Any())
            {
                return;
            }

            var playerRoomData = new PlayerRoomDataController();
            playerRoomData.Data.Furnitures = new System.Collections.Generic.List<FurnitureData>();

            foreach (var roomFurniture in roomData)
            {
                FurnitureData furnitureData = new FurnitureData()
                {
                    FurnitureId = roomFurniture.id,
                    Position = new Vector3(roomFurniture.pos_x, roomFurniture.pos_y, 0)
                };

                playerRoomData.SetFurniture(furnitureData);
            }
        }

        private static void ApplyPlayerProfile(NetworkPlayerData playerData)
        {
            if (playerData.IsNullOrDefault())
            {
                return;
            }

            var nameList = playerData.nickname.Split(" ");

            PlayerProfile.Instance.SetName(nameList[0], nameList.Length > 1 ? nameList[1] : string.Empty, playerData.nickname);
        }
    }
}
