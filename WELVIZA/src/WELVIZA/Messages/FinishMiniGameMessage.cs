namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the player finishes a mini-game.
    /// </summary>
    public readonly struct FinishMiniGameMessage : IMessage
    {
    }
}
