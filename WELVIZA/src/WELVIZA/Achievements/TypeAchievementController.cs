/*
 * Controller limited to category achievements: it filters the incoming list to
 * AchievementByTypePrototype entries before base setup, then counts progress with
 * TypeAchievementDataController.
 */
using System.Collections.Generic;
using System.Linq;

namespace WELVIZA.Achievements
{
    public class TypeAchievementController : AchievementController<AchievementData>
    {
        
        public override IAchievementController Initialize(SaveDataAchievements saveData, IEnumerable<AchievementPrototype> listAchievements)
        {
            var listTypes = listAchievements.Where(achievementPrototype => achievementPrototype is AchievementByTypePrototype);
            base.Initialize(saveData, listTypes);

            _achievementDataController = new TypeAchievementDataController();
            return this;
        }
    }
}
