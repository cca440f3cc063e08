/*
 * Updates achievement progress when a game asset event arrives. Initialize stores the shared save
 * record and the prototype list. TryGiveAchievement keeps the prototypes that the data
 * controller's CheckTypeAchievement accepts for the asset. ChangeSaveData then finds or creates
 * each prototype's record in _saveData.List and lets the data controller update it.
 * _achievementDataController is not assigned here, so a subclass must set it before the first
 * TryGiveAchievement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class AchievementController <T> : IAchievementController where T : AchievementData
    {
        private IEnumerable<AchievementPrototype> _listAchievements;
        protected IAchievementDataController<T> _achievementDataController;
        private SaveDataAchievements _saveData;

        public Action OnChanged { get; set; }

        public virtual IAchievementController Initialize(SaveDataAchievements saveData,
            IEnumerable<AchievementPrototype> listAchievements)
        {
            _listAchievements = listAchievements;
            _saveData = saveData;
            return this;
        }
        
        public IEnumerable<AchievementPrototype> GetListAchievements()
        {
            return _listAchievements;
        }
        
        public virtual void TryGiveAchievement(IGameAsset prototype, int count)
        {
            var listToChange = SelectElementsForChange(prototype);
            
            ChangeSaveData(listToChange, count);
        }

        protected IEnumerable<AchievementPrototype> SelectElementsForChange(IGameAsset prototype)
        {
            return _listAchievements.Where(a => _achievementDataController.CheckTypeAchievement(a, prototype));
        }
        
        protected void ChangeSaveData(IEnumerable<AchievementPrototype> listToChange, int valueData)
        {
            foreach (var achievSO in listToChange)
            {
                // The record found by Id is cast to T, so a record of another AchievementData type
                // with the same Id throws InvalidCastException.
                var data = (T)_saveData.List.FirstOrDefault(achievData => achievData.Id == achievSO.Id);
                if (data == null)
                {
                    // A prototype that has never progressed gets a new record from the data
                    // controller, added to the shared list.
                    data = _achievementDataController.NewData(achievSO.Id);

                    _saveData.List.Add(data);
                }

                // Data already Completed or later is frozen and no longer counts.
                if (data.Status < StatusAchievement.Completed)
                {
                    _achievementDataController.UpdateData(data, valueData, achievSO.MaxCount);
                }
            }

            // listToChange is a lazy Where query, so Any runs the filter again; OnChanged fires
            // when at least one prototype matched, even if every match was already Completed.
            if (listToChange.Any())
            {
                OnChanged?.Invoke();
            }
        }
    }
}
