using System.Collections.Generic;
using System.Linq;

namespace WELVIZA.Achievements
{
    public class ListIdsAchievementController : AchievementController<ListIdsAchievementData>
    {
        /// <summary>
        /// The asset's Id replaces the count, so the data controller receives which id was hit.
        /// </summary>
        public override void TryGiveAchievement(IGameAsset prorotype, int count)
        {
            var listToChange = SelectElementsForChange(prorotype);
            
            ChangeSaveData(listToChange, prorotype.Id);
        }

        public override IAchievementController Initialize(SaveDataAchievements saveData,
            IEnumerable<AchievementPrototype> listAchievements)
        {
            // Only list-of-ids prototypes are handled here.
            var querry = listAchievements.Where(achievementPrototype =>
                achievementPrototype is AchievementByListIdPrototype);
            base.Initialize(saveData, querry);
            _achievementDataController = new ListIdsAchievementDataController();
            return this;
        }
    }
}
