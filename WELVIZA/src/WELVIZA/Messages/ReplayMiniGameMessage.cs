namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the mini-game to start again.
    /// </summary>
    public readonly struct ReplayMiniGameMessage : IMessage
    {
    }
}
