/*
 * Daily-task list row: after the base panel grants the reward, DailyTasksManager is told to update
 * that task's status.
 */
using UnityEngine;

namespace WELVIZA.Achievements.Windows
{
    public class DailyTasksPanel : BaseAchievementPanel
    {
        protected override void OnClickGetReward(AchievementPrototype achievementPrototype)
        {
            base.OnClickGetReward(achievementPrototype);
            DailyTasksManager.Instance.StatusUpdate(achievementPrototype);
        }
    }
}
