using System.Collections.Generic;
using WELVIZA.Preservation;

namespace WELVIZA.Achievements
{
    public partial class BaseAchievementManager<T, TSaveDataAchievements>
    {
        /// <summary>
        /// Gives the controller the shared save data and saves it after every change it reports.
        /// </summary>
        protected IAchievementController InitializeAchievementController(IAchievementController controller,
            IEnumerable<AchievementPrototype> prototypes)
        {
            controller.OnChanged += () => _saveDataController.SaveData();
            return controller.Initialize(_saveDataController.GetData(), prototypes);
        }
    }
}
