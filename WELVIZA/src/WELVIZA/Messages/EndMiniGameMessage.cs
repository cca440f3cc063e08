namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when a mini-game ends.
    /// </summary>
    public readonly struct EndMiniGameMessage : IMessage
    {
    }
}
