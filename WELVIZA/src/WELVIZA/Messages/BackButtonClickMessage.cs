namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the player presses the back (Escape) key.
    /// </summary>
    public readonly struct BackButtonClickMessage : IMessage
    {
    }
}
