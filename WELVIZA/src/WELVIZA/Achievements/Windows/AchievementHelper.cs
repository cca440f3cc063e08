/*
 * Sort key for achievement lists in ascending order: Completed comes first and Rewarded last.
 * Example: priority 5 gives -9995, 5 and 10005.
 */
namespace WELVIZA.Achievements.Windows
{
    public static class AchievementHelper
    {
        public static int CalcPriority(this AchievementPrototype prototype, StatusAchievement status)
        {
            switch (status)
            {
                case StatusAchievement.Completed: return prototype.Priority - 10000;
                case StatusAchievement.Rewarded: return prototype.Priority + 10000;
                default: return prototype.Priority;
            }
        }
    }
}
