namespace WELVIZA.Messages
{
    /// <summary>
    /// Published when the quest line's final window has finished its animation.
    /// </summary>
    public readonly struct FinalWindowByQuestLineEndAnimationMessage : IMessage
    {
    }
}
