namespace WELVIZA.Messages
{
    /// <summary>
    /// Published once a mini-game has been launched.
    /// </summary>
    public readonly struct AfterLaunchMiniGameMessage : IMessage
    {
    }
}
