namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when a basketball is loaded and ready to throw.
    /// </summary>
    public readonly struct LoadedBallBBMessage : IMessage
    {
    }
}
