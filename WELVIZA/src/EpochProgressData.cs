using System.Collections.Generic;
using ZALVIVIA.Networking;

/// <summary>
/// Form data: the ids of the finished quests of an epoch.
/// </summary>
public class EpochProgressData : IDictionarySerializable
{
    public List<int> progress { get; set; } = new List<int>();
}
