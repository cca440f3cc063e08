using System.Collections.Generic;

/// <summary>
/// One epoch in the server's epoch list: its id in the game and the state of its quest lines.
/// </summary>
public class ServerEpochData
{
    public int ingame_id { get; set; }
    public List<ServerLineData> lines { get; set; }
}
