using ZALVIVIA.Networking;

/// <summary>
/// Form data: the player's customization as JSON text.
/// </summary>
public class PlayerCustomizationData : IDictionarySerializable
{
    public string customization { get; set; }
}
