namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when a thrown object hits its target.
    /// </summary>
    public readonly struct ThrowableObjectHitMessage : IMessage
    {
    }
}
