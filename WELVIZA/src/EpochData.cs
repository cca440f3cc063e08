/// <summary>
/// Server reply with the player's progress in one epoch.
/// </summary>
public class EpochData
{
    public PlayerEpochData player_epoch { get; set; }
}
