/*
 * INetworkConfig as a plain class. It has the same route table as the asset config, but the base
 * URI and authentication path are set in code through properties rather than in the inspector. It
 * also carries Nickname, ClassCode and Id values for whoever builds it.
 */
using System;
using System.Collections.Generic;
using ZALVIVIA.Networking;
using WELVIZA.Networking.ClientData;

namespace WELVIZA.Networking
{
    public class TestNetworkConfig : INetworkConfig
    {
		/// <summary>
		/// Same entries as the NetworkConfig table. A route changed in one must be changed in the
		/// other for the two configs to agree.
		/// </summary>
		private readonly Dictionary<Type, ServerRequestData> _requestRoutes = new Dictionary<Type, ServerRequestData>
		{
			{typeof(EpochList), new ServerRequestData {Method = HttpMethod.GET, Path = "/epoches"}},
			{typeof(SelfNetworkPlayerData), new ServerRequestData {Method = HttpMethod.GET, Path = "/player"}},
			{typeof(OtherNetworkPlayerData), new ServerRequestData {Method = HttpMethod.GET, Path = "/players/{0}"}},
			{typeof(PlayerCustomizationData), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/set-customization"}},
			{typeof(PlayerRoomCustomizationData), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/set-room"}},
			{typeof(EpochData), new ServerRequestData {Method = HttpMethod.GET, Path = "/player/epoches/{0}"}},
			{typeof(PlayersWithEpochData), new ServerRequestData {Method = HttpMethod.GET, Path = "/player/epoches/{0}/class"}},
			{typeof(EpochProgressData), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/epoches/{0}/set-progress"}},
			{typeof(EpochCompletedData), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/epoches/{0}/set-completed"}},
			{typeof(EpochEnemyAliveData), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/epoches/{0}/set-enemy-alive"}},
			{typeof(EpochCustomization), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/epoches/{0}/set-customization"}},
			{typeof(EpochRoomState), new ServerRequestData {Method = HttpMethod.PUT, Path = "/player/epoches/{0}/set-room"}},
			{typeof(PlayerInventory), new ServerRequestData {Method = HttpMethod.GET, Path = "/player/inventory"}},
			{typeof(AddToInventoryData), new ServerRequestData {Method = HttpMethod.POST, Path = "/player/inventory/items/{0}/collect"}},
			{typeof(TransferInventoryData), new ServerRequestData {Method = HttpMethod.POST, Path = "/player/inventory/items/{0}/transfer"}},
        };

        /// <summary>
        /// Returns the dictionary itself, so changes made through it persist in this instance.
        /// </summary>
        public IDictionary<Type, ServerRequestData> RequestRoutes => _requestRoutes;
        /// <summary>
        /// Stays null until it is assigned, because it has no default.
        /// </summary>
        public string AuthenticationPath {
            get;
            set;
        }

        /// <summary>
        /// Must be set before the manager is built, because WELVIZANetworkManager passes it to
        /// RequestHelperFactory in its constructor.
        /// </summary>
        public string BaseUri {
            get;
            set;
		}

        /// <summary>
        /// These are not part of the route or URI data above. They are plain values kept alongside
        /// them.
        /// </summary>
        public string Nickname { get; set; }
        public string ClassCode { get; set; }
		public int Id { get; set; }
	}
}
