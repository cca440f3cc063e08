using UnityEngine;

/// <summary>
/// Tuning values for the clicker mini-game.
/// </summary>
public class ClickerPrototype : MiniGamePrototype
{
    /// <summary>
    /// how many times you need to press
    /// </summary>
    public int RequiredNumberOfClicks = 5;
    
    /// <summary>
    /// how fast it is to roll back if you don't click during cooldown
    /// </summary>
    public float ProgressRollBackSpeed = 0.75f;
    
    /// <summary>
    /// how much the progress increases per click
    /// </summary>
    public float ProgressStep = 0.25f;
}
