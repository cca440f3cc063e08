/*
 * Keeps the daily tasks and resets them once a day. Start loads the saved record, takes its stored
 * reset time and builds the type controller and the minigame controller over the daily task list.
 * Each frame, Update compares that time with the clock. Once it has passed, Update pays out
 * Completed tasks and replaces the record with an empty one due at the next midnight. It then
 * rebuilds the controllers over the new record and publishes DailyTasksUpdateMessage so open views
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVIZA.Messages;
using WELVIZA.Networking;
using WELVIZA.Preservation;
using WELVIZA.QuestSystem;
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class DailyTasksManager : BaseAchievementManager<DailyTasksManager, SaveDataDailyTasks>
    {
        /// <summary>
        /// Placeholder only: Start overwrites it with the saved Date, and Unity runs Start before
        /// this object's first Update.
        /// </summary>
        private DateTime _timeUpdate = DateTime.Today.AddDays(1);

        private void Start()
        {
            _saveDataController = new SaveDataController<SaveDataDailyTasks>(_id, CreateDefaultData);

            _timeUpdate = _saveDataController.GetData().Date;

            var achievementPrototypes = _references.DailyTasks;

            _controllers.Add(InitializeAchievementController(new TypeAchievementController(),achievementPrototypes));
            _controllers.Add(InitializeAchievementController(new MinigameDailyTasksController(), achievementPrototypes));
        }

        private void UpdateDailyTasks() {
            TryRewardFromSavedData();
            ClearSavedData();
        }

        private void ClearSavedData()
        {
            _saveDataController.SetData(CreateDefaultData());
            // Re-initializing over the new record stops controllers from tracking the previous
            // day's entries.
            _controllers.ForEach(controller => controller.Initialize(_saveDataController.GetData(), _references.DailyTasks));
        }

        private SaveDataDailyTasks CreateDefaultData()
        {
            return new SaveDataDailyTasks 
            {
                UniqId = _id,
                List = new List<AchievementData>(),
                Date = DateTime.Today.AddDays(1),
            };
        }

        private void TryRewardFromSavedData()
        {
            var saveData = GetSaveData();
            var achievementPrototypes = GetListAchievements();

            foreach (var achievData in saveData) {
                // Ready and Rewarded entries are skipped, and an id with no matching prototype
                // ends at the null-conditional call.
                if ((achievData.Value.Status == StatusAchievement.Completed))
                {
                    (achievementPrototypes.FirstOrDefault(
                            achievementPrototype => (achievementPrototype.Id == achievData.Key)
                        ) as IRewardGranter)
                        ?.GrantReward();
                }
            }
        }


        public DateTime GetUpdateTime => _timeUpdate;

        private void Update()
        {
            // Example: if play resumes three days after the saved Date, the first frame triggers a
            // single reset and the next time becomes the coming midnight.
            if (_timeUpdate <= DateTime.Now)
            {
                UpdateDailyTasks();
                // Read after the reset, so it is the new record's Date rather than the expired
                // one.
                _timeUpdate = _saveDataController.GetData().Date;
                new DailyTasksUpdateMessage().Publish();
            }
        }
    }
}
