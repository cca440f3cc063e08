namespace WELVIZA.Achievements
{
    /// <summary>
    /// Saved state of an achievement; it only moves forward: counting, reward ready, reward taken.
    /// </summary>
    public enum StatusAchievement
    {
        Ready,
        Completed,
        Rewarded
    }
}
