using ZALVIVIA.Networking;

/// <summary>
/// Form data: how many of an item go to which player.
/// </summary>
public class TransferInventoryData : IDictionarySerializable
{
    public int amount { get; set; }
    public int target_player_id { get; set; }
}
