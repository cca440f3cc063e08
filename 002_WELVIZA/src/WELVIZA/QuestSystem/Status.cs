namespace WELVIZA.QuestSystem
{
    /// <summary>
    /// The values are 0, 1, 2 and 4, so the numbers are not in plain sequence.
    /// </summary>
    public enum Status
    {
        Inactive    = 0,
        Ready       = 1,
        Active      = 2,
        Completed   = 4
    }
}
