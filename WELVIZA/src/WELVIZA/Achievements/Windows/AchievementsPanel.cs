
/*
 * Achievement list row: after the base panel grants the reward, AchievementManager is told to
 * update the status.
 */
namespace WELVIZA.Achievements.Windows
{
    public class AchievementsPanel : BaseAchievementPanel
    {
        protected override void OnClickGetReward(AchievementPrototype achievementPrototype)
        {
            base.OnClickGetReward(achievementPrototype);
            AchievementManager.Instance.StatusUpdate(achievementPrototype);
        }
    }
}
