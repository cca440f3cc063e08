namespace WELVIZA.Epochs
{
    /// <summary>
    /// State an epoch is switched to.
    /// </summary>
    public enum EpochState
    {
        Locked,
        Opened,
        Completed
    }
}
