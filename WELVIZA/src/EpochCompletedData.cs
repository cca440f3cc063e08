using ZALVIVIA.Networking;

/// <summary>
/// Form data: 1 when the epoch is completed.
/// </summary>
public class EpochCompletedData : IDictionarySerializable
{
    public int completed { get; set; }
}
