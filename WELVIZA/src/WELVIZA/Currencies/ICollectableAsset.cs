namespace WELVIZA.Currencies
{
    /// <summary>
    /// An asset that can be collected; OnCollect runs when it is picked up.
    /// </summary>
    public interface ICollectableAsset
    {
        void OnCollect();
    }
}
