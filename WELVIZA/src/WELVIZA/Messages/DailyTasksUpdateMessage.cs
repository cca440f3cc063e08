namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the daily tasks change.
    /// </summary>
    public readonly struct DailyTasksUpdateMessage : IMessage
    {
    }
}
