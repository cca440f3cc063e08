namespace WELVIZA.MasterGame
{
    /// <summary>
    /// NONE comes first, so it is the default value of an uninitialized field.
    /// </summary>
    public enum StoryCompanyState
    {
        NONE,
        /// <summary>
        ///     Unavailable state, when user haven't personaze
        /// </summary>
        Unavailable,

        /// <summary>
        ///     Lock state, when user haven't reached needed to complete user level
        /// </summary>
        Locked,

        /// <summary>
        ///     State for showing quest which availble to strat
        /// </summary>
        Available,

        /// <summary>
        ///     State for showing quest which was completed
        /// </summary>
        [System.Obsolete]
        Completed,

        /// <summary>
        ///     State for availble only for complete quest
        /// </summary>
        AvailableToComplete,

    }
}
