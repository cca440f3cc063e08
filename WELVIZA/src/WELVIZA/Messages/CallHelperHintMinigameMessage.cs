namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the mini-game helper to give a hint.
    /// </summary>
    public readonly struct CallHelperHintMinigameMessage : IMessage
    {
    }
}
