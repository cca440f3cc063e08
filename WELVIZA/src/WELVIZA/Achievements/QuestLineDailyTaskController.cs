/*
 * Picks one daily task from the id-based achievements whose target resolves, through EpochManager,
 * to a quest line that is not locked. It passes that single task to the base controller with
 * id-based data rules.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using WELVIZA.Architecture.Addressables;

namespace WELVIZA.Achievements
{
    public class QuestLineDailyTaskController : AchievementController<AchievementData>
    {
        public override IAchievementController Initialize(SaveDataAchievements saveData, IEnumerable<AchievementPrototype> listAchievements)
        {
            var listDailyTasks = new List<AchievementPrototype>();
            
            foreach (var task in listAchievements) 
            {
                if (task is AchievementByIdPrototype achievCollectForIdSO) 
                {
                
                    var quest = SolroLix.Helpers.SingletonMonoBehaviour<WELVIZA.Epochs.EpochManager>.Instance
                        .GetPrototypeById(achievCollectForIdSO.PrototypeID) as QuestLineAssetReference;
                    if (quest != null && !quest.IsLocked)
                        listDailyTasks.Add(task);
                }
            }
            // Random.Range with ints excludes the upper bound, so four candidates give an index
            // from 0 to 3. With no candidates the base gets an empty list. Each call rolls again.
            if (listDailyTasks.Count > 0)
            {
                var randIndex = Random.Range(0, listDailyTasks.Count);
                var dailyTask = listDailyTasks[randIndex];
                listDailyTasks.Clear();
                listDailyTasks.Add(dailyTask);
            }

            base.Initialize(saveData, listDailyTasks);

            _achievementDataController = new IdAchievementDataController();
            return this;
        }
    }
}
