/*
 * Save record for list achievements; it stores the collected asset ids, and Count reports how many
 * there are instead of Progress.
 */
using System;
using System.Collections.Generic;

namespace WELVIZA.Achievements
{
    [Serializable]
    public class ListIdsAchievementData : AchievementData
    {
        public List<int> _listOfIdPrototype;
        public override int Count
        {
            get => _listOfIdPrototype.Count;
        }
    }
}
