/// <summary>
/// One reward: the granted asset (a prototype or a currency) and its amount.
/// </summary>
public interface IReward
{
    object GameAsset { get; }
    int Count { get; }
}
