using System.Collections.Generic;
using System.Linq;

namespace WELVIZA.Achievements
{
    /// <summary>
    /// Daily-task controller that keeps only tasks whose access prototype matches an epoch already
    /// marked Completed.
    /// </summary>
    public class MinigameDailyTasksController : AchievementController<AchievementData>
    {
        public override IAchievementController Initialize(SaveDataAchievements saveData, IEnumerable<AchievementPrototype> listAchievements)
        {
            // Deferred, as in the other controllers: EpochManager builds its controllers only once the
            // server has answered, after DailyTasksManager.Start, so the epochs are read at each use.
            // Tasks of any other prototype type, or whose access epoch is not completed, are dropped,
            // so with no completed epochs the controller tracks nothing and makes no save entries.
            var listDailyTasks = listAchievements.Where(task =>
                task is AchievementByIdWithAccessPrototype achievCollectForIdWithAccessSO
                && SolroLix.Helpers.SingletonMonoBehaviour<WELVIZA.Epochs.EpochManager>.Instance.GetAllControllers()
                    .Any(x => x.Id == achievCollectForIdWithAccessSO.GetPrototypeForAccess().Id
                        && x.Status == QuestSystem.Status.Completed));
            base.Initialize(saveData, listDailyTasks);
            
            // Progress is counted per matching prototype id.
            _achievementDataController = new IdAchievementDataController();
            return this;
        }
    }
}
