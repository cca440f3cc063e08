/*
 * Serializable save records: achievement entries under UniqId, which is also the IUniqueUnit Id;
 * the daily variant adds the next reset Date.
 */
using System;
using System.Collections.Generic;
using SolroLix.Preservation;

namespace WELVIZA.Achievements
{
    [Serializable]
    public class SaveDataAchievements : IUniqueUnit
    {
        public int UniqId;
        public List<AchievementData> List;
        public int Id => UniqId;
    }

    [Serializable]
    public class SaveDataDailyTasks : SaveDataAchievements
    {
        public DateTime Date;
    }
}
