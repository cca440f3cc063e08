namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the mini-game to show its hint.
    /// </summary>
    public readonly struct ActivateHintMessage : IMessage
    {
    }
}
