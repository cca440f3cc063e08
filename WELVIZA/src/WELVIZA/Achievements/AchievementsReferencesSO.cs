/*
 * Asset holding the achievement and daily task prototype arrays, with helpers that append one
 * prototype to either array.
 */
using System.Linq;
using UnityEngine;

namespace WELVIZA.Achievements
{
    [CreateAssetMenu(fileName = "AchievementsReferencesSO", menuName = "ReferencesCollection/AchievementsReferencesSO")]
    public class AchievementsReferencesSO : ScriptableObject
    {
        [SerializeField] private AchievementPrototype[] _achievementsPrototypes;
        [SerializeField] private AchievementPrototype[] _dailyTasksPrototypes;

        public AchievementPrototype[] Achievements => _achievementsPrototypes;

        public AchievementPrototype[] DailyTasks => _dailyTasksPrototypes;

        public void AddAchievement(AchievementPrototype achievementPrototype)
        {
            // Appending copies the array into a list and replaces the field with a new array, so
            // an array already returned by Achievements does not see the new entry; a null field
            // makes ToList throw.
            var list = _achievementsPrototypes.ToList();
            list.Add(achievementPrototype);
            _achievementsPrototypes = list.ToArray();
        }

        public void AddDailyTask(AchievementPrototype achievementPrototype)
        {
            var list = _dailyTasksPrototypes.ToList();
            list.Add(achievementPrototype);
            _dailyTasksPrototypes = list.ToArray();
        }
    }
}
