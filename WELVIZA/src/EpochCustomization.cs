using WELVIZA.Networking.ClientData;

/// <summary>
/// The outfit worn in one epoch, as sent to the server.
/// </summary>
public class EpochCustomization : EpochCustomizationData
{
}
