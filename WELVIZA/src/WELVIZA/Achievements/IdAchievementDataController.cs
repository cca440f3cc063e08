/*
 * Data rules for id-based achievements: a progress counter that completes at the target, and a
 * match only against the one asset id that the prototype names.
 */
using WELVIZA.Epochs;
using WELVIZA.Preservation;
using WELVIZA.Currencies;
using WELVIZA.Encyclopedia;
using WELVIZA.MasterGame;
using WELVIZA.QuestSystem;
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class IdAchievementDataController : IAchievementDataController<AchievementData>
    {
        public AchievementData NewData(int id)
        {
            return new AchievementData { Id = id, Status = StatusAchievement.Ready, Progress = 0 };
        }

        public AchievementData UpdateData(AchievementData achievData, int count, int targetValue)
        {
            achievData.Progress += count;

            // Example: progress 2 plus count 1 against target 3 gives 3 and marks Completed; the
            // same object is changed and returned.
            if (achievData.Progress >= targetValue)
            {
                achievData.Status = StatusAchievement.Completed;
            }

            return achievData;
        }

        public bool CheckTypeAchievement(AchievementPrototype achievPrototype, IGameAsset prototype)
        {
            if (achievPrototype is not AchievementByIdPrototype achievCollectForIdSO)
                return false;

            // -1 is the unset default from AchievementByIdPrototype, so an unassigned achievement
            // matches nothing.
            if (achievCollectForIdSO.PrototypeID == -1) return false;

            return achievCollectForIdSO.PrototypeID == prototype.Id;
        }
    }
}
