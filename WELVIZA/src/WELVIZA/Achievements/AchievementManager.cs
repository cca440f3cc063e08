/*
 * Concrete achievement manager. On Start it opens the save record keyed by _id, falling back to an
 * empty list from CreateDefaultData. It then registers a type, an Id and a list-of-Ids controller,
 * and each receives the same Achievements array from the references asset.
 */
using System.Collections.Generic;
using WELVIZA.Preservation;

namespace WELVIZA.Achievements
{
    public class AchievementManager: BaseAchievementManager<AchievementManager, SaveDataAchievements>
    {
        private void Start()
        {
            _saveDataController = new SaveDataController<SaveDataAchievements>(_id, CreateDefaultData);
            
            var achievementPrototypes = _references.Achievements;
            _controllers.Add(InitializeAchievementController(new TypeAchievementController(), achievementPrototypes));
            _controllers.Add(InitializeAchievementController(new IdAchievementController(), achievementPrototypes));
            _controllers.Add(InitializeAchievementController(new ListIdsAchievementController(), achievementPrototypes));
        }

        private SaveDataAchievements CreateDefaultData()
        {
            return new SaveDataAchievements
            {
                UniqId = _id,
                List = new List<AchievementData>()
            };
        }
    }
}
