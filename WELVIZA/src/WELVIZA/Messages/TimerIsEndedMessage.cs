namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when a timer runs out.
    /// </summary>
    public readonly struct TimerIsEndedMessage : IMessage
    {
    }
}
