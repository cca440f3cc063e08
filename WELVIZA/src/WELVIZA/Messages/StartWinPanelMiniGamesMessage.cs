namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the mini-game's win panel is shown.
    /// </summary>
    public readonly struct StartWinPanelMiniGamesMessage : IMessage
    {
    }
}
