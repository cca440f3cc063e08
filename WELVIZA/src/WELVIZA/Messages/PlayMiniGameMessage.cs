namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the mini-game play starts.
    /// </summary>
    public readonly struct PlayMiniGameMessage : IMessage
    {
    }
}
