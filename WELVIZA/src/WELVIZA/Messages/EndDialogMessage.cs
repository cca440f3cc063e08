namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when a dialogue ends.
    /// </summary>
    public readonly struct EndDialogMessage : IMessage
    {
    }
}
