namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the basket is back at its start position.
    /// </summary>
    public readonly struct MovedToStartPositionBasketMessage : IMessage
    {
    }
}
