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
            var epochs = SolroLix.Helpers.SingletonMonoBehaviour<WELVIZA.Epochs.EpochManager>
                .           Instance.GetAllControllers();
            var listDailyTasks = new List<AchievementPrototype>();
            foreach (var task in listAchievements) 
            {
                var achievCollectForIdWithAccessSO = task as AchievementByIdWithAccessPrototype;
                // Tasks of any other prototype type, or whose access epoch is not completed, are
                // dropped, so with no completed epochs the controller tracks nothing.
                if (achievCollectForIdWithAccessSO != null 
                    && epochs.FirstOrDefault(x => x.Id == achievCollectForIdWithAccessSO.GetPrototypeForAccess().Id
                    && x.Status == QuestSystem.Status.Completed) != null) 
                    listDailyTasks.Add(task);
            }

            // The filtered list, not the full input, goes to the base so only unlocked tasks get
            // save entries.
            base.Initialize(saveData, listDailyTasks);
            
            // Progress is counted per matching prototype id.
            _achievementDataController = new IdAchievementDataController();
            return this;
        }
    }
}
