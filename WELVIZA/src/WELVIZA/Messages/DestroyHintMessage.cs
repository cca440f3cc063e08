namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the shown hint to remove itself.
    /// </summary>
    public readonly struct DestroyHintMessage : IMessage
    {
    }
}
