using System.Collections.Generic;
using System.Linq;

namespace WELVIZA.Achievements
{
    public class IdAchievementController : AchievementController<AchievementData>
    {
        public override IAchievementController Initialize(SaveDataAchievements saveData,
            IEnumerable<AchievementPrototype> listAchievements)
        {
            // Deferred query, evaluated on every event.
            var querry = listAchievements.Where(achievementPrototype => achievementPrototype is AchievementByIdPrototype);
            base.Initialize(saveData, querry);
            _achievementDataController = new IdAchievementDataController();
            return this;
        }
    }
}
