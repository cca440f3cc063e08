namespace WELVIZA.QuestSystem
{
    /// <summary>
    /// The values are -1, 0, 1, 2 and 4, so the numbers are not in plain sequence. Disable is below
    /// every other value, so a disabled epoch never counts as opened.
    /// </summary>
    public enum Status
    {
        Disable     = -1,
        Inactive    = 0,
        Ready       = 1,
        Active      = 2,
        Completed   = 4
    }
}
