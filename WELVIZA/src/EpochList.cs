using System.Collections.Generic;

/// <summary>
/// Server reply listing the epochs with the state of their quest lines.
/// </summary>
public class EpochList
{
    public List<ServerEpochData> epoches { get; set; }
}
