namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the mini-game's helper to hide.
    /// </summary>
    public readonly struct HideMiniGameHelperMessage : IMessage
    {
    }
}
