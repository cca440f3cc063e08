/*
 * Network settings stored as an asset. The ScriptableObject holds the server base URI and the
 * authentication path, both editable in the inspector, plus a fixed table that maps each client
 * data type to the HTTP method and path used to exchange it. Code that takes an INetworkConfig
 * looks up a request's route by the Type of its data.
 */
using System;
using System.Collections.Generic;
using ZALVIVIA.Networking;
using WELVIZA.Networking.ClientData;
using UnityEngine;

namespace WELVIZA.Networking
{
	/// <summary>
	/// Lets the asset be created from the editor's Create menu under Network.
	/// </summary>
	[CreateAssetMenu(menuName = "Network/Network Config")]
	public class NetworkConfig :
		ScriptableObject,
		INetworkConfig
	{
		/// <summary>
		/// Serialized default value. Each config asset can override it in the inspector.
		/// </summary>
		[SerializeField] private string _baseUri = "https://dev-api.game-server.example/";
		[SerializeField] private string _authenticationPath = "/auth/login-by-class-code";

		/// <summary>
		/// Each data type may appear only once; a duplicate key here would make the initializer
		/// throw when the config is created. Paths containing {0} hold a format slot for one value,
		/// such as an epoch or item identifier.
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
		/// Exposes the same dictionary instance, so a change made through the interface changes
		/// this config's table.
		/// </summary>
		public IDictionary<Type, ServerRequestData> RequestRoutes => _requestRoutes;
		public string AuthenticationPath => _authenticationPath;

		public string BaseUri => _baseUri;
	}
}
