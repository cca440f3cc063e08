/*
 * Achievement controller for AchievementByListIdPrototype prototypes only. Initialize filters the
 * list and installs a ListIdsAchievementDataController. TryGiveAchievement passes the triggering
 * asset's Id to ChangeSaveData instead of the count, so the count argument is ignored.
 */
using System.Collections.Generic;
using System.Linq;

namespace WELVIZA.Achievements
{
    public class ListIdsAchievementController : AchievementController<ListIdsAchievementData>
    {
        public override void TryGiveAchievement(IGameAsset prototype, int count)
        {
            var listToChange = SelectElementsForChange(prototype);
            
            ChangeSaveData(listToChange, prototype.Id);
        }

        public override IAchievementController Initialize(SaveDataAchievements saveData,
            IEnumerable<AchievementPrototype> listAchievements)
        {
            var query = listAchievements.Where(achievementPrototype =>
                achievementPrototype is AchievementByListIdPrototype);
            base.Initialize(saveData, query);
            _achievementDataController = new ListIdsAchievementDataController();
            return this;
        }
    }
}
