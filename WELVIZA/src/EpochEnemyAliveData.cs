using ZALVIVIA.Networking;

/// <summary>
/// Form data: 1 while the epoch's enemy is alive.
/// </summary>
public class EpochEnemyAliveData : IDictionarySerializable
{
    public int enemy_alive { get; set; }
}
