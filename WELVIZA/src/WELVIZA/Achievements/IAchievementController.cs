using System;
using System.Collections.Generic;

namespace WELVIZA.Achievements
{
    /// <summary>
    /// Tracks progress of the achievements it accepts from a list; OnChanged fires after a change of
    /// the save data.
    /// </summary>
    public interface IAchievementController
    {
        Action OnChanged { get; set; }
        IAchievementController Initialize(SaveDataAchievements saveData, IEnumerable<AchievementPrototype> listAchievements);
        void TryGiveAchievement(IGameAsset prototype, int count);
        IEnumerable<AchievementPrototype> GetListAchievements();
    }
}
