using System.Collections.Generic;
using WELVIZA.Networking.ClientData;

/// <summary>
/// The player's state in one epoch: completed, the ids of the finished quests and the outfit.
/// </summary>
public class PlayerEpochData
{
    public bool completed { get; set; }
    public List<int> progress { get; set; }
    public EpochCustomizationData customization { get; set; }
}
