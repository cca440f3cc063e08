namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when a cutscene command ends.
    /// </summary>
    public readonly struct EndCommandMessage : IMessage
    {
    }
}
