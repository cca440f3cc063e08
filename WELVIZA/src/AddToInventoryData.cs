using ZALVIVIA.Networking;

/// <summary>
/// Form data: how many of an item to collect.
/// </summary>
public class AddToInventoryData : IDictionarySerializable
{
    public int amount { get; set; }
}
