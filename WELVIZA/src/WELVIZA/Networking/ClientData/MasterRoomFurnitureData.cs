/*
 * One room furniture entry: an item id plus integer x and y positions.
 */
namespace WELVIZA.Networking.ClientData
{
    public class MasterRoomFurnitureData
    {
        public int id { get; set; }
        public int pos_x { get; set; }
        public int pos_y { get; set; }
    }
}
