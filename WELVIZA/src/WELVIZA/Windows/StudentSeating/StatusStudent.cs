using UnityEngine;

namespace WELVIZA.Windows.StudentSeating
{
    /// <summary>
    /// Here we describe student status.
    /// </summary>
    public enum StatusStudent
    {
        /// <summary>
        /// The values are explicit, so reordering the members does not change stored numbers.
        /// </summary>
        Active = 0,
        CompletedSeating = 1,
        InActive = 2
    }
}
