using ZALVIVIA.Networking;

/// <summary>
/// Form data: the furniture of the player's room as JSON text.
/// </summary>
public class PlayerRoomCustomizationData : IDictionarySerializable
{
    public string room { get; set; }
}
