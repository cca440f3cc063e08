/*
 * Narrows the achievement list to by-id prototypes and pairs this controller with an id-based data
 * controller, so it reacts only to those achievements.
 */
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
            var query = listAchievements.Where(achievementPrototype => achievementPrototype is AchievementByIdPrototype);
            base.Initialize(saveData, query);
            _achievementDataController = new IdAchievementDataController();
            // Returns itself so the controller can be initialized within a single expression.
            return this;
        }
    }
}
