/*
 * Player data model holding id, nickname, saved customization, room furniture list and avatar
 * string. The empty Self and Other subclasses give separate types that the request helpers use for
 * the player's own data and for other players' data.
 */
using System.Collections.Generic;
using static CustomizationSO;

namespace WELVIZA.Networking.ClientData
{
    public class NetworkPlayerData
    {
        public int player_id { get; set; }
        public string nickname { get; set; }
        public CustomizationSaveData customization { get; set; }

        public List<MasterRoomFurnitureData> room { get; set; }
        public string avatar { get; set; }
    }

    public class SelfNetworkPlayerData : NetworkPlayerData
    {
    }

    public class OtherNetworkPlayerData : NetworkPlayerData
    {

    }
}
