/// <summary>
/// An amount of one item asset (furniture, currency prototype...).
/// </summary>
public class ItemReward : IReward
{
    public GameAssetPrototype _asset;
    public int _current;

    public object GameAsset => _asset;
    public int Count => _current;
}
