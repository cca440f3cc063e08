/*
 * A serializable pair of current and maximum progress values.
 */
using System;

namespace WELVIZA.QuestSystem
{
    [Serializable]
    public struct ProgressData
    {
        public float Current;
        public float Max;

        public ProgressData(float current, float max)
        {
            Current = current;
            Max = max;
        }
    }
}
