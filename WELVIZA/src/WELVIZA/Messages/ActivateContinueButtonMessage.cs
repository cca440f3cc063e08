namespace WELVIZA.Messages
{
    /// <summary>
    /// Asks the mini-game to activate its continue button.
    /// </summary>
    public readonly struct ActivateContinueButtonMessage : IMessage
    {
    }
}
