namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the helper character to hide.
    /// </summary>
    public readonly struct HideHelperMessage : IMessage
    {
    }
}
