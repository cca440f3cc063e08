using UnityEngine;
using WELVIZA.Messages;

/// <summary>
/// Вызов событий FinalWindow по анимации.
/// </summary>
public class FinalWindowByQuestLineEvent : MonoBehaviour
{
    /// <summary>
    /// Called from an animation event at the end of the opening clip.
    /// </summary>
    public void SendEndAnimationMessage() => new FinalWindowByQuestLineEndAnimationMessage().Publish();
}
