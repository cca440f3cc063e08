/*
 * Fills the achievement tab once. The first Initialize reads AchievementManager's prototypes and
 * save data, sorts them with CalcPriority and creates one panel per prototype. Later calls return
 * early, so the list is never rebuilt, and claimed panels update their own visuals.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELVIZA.Achievements.Windows
{
    public class AchievementsScrolling : MonoBehaviour
    {
        [SerializeField]
        private Transform _container;

        [SerializeField]
        private AchievementsPanel _prefabPanel;

        private IEnumerable<AchievementPrototype> _listAchievements = null;

        public void Initialize()
        {
            if (_listAchievements != null)
            {
                return;
            }

            _listAchievements = AchievementManager.Instance.GetListAchievements();
            var saveDataAchievements = AchievementManager.Instance.GetSaveData();

            // Prototypes with no save entry sort as Ready, so unsaved achievements fall between
            // completed and rewarded ones.
            var newListAchievements = _listAchievements.OrderBy(prototype => prototype.CalcPriority(
                (saveDataAchievements.TryGetValue(prototype.Id, out var value)) ? value.Status : StatusAchievement.Ready
            ));

            foreach (var achievementPrototype in newListAchievements)
            {
                saveDataAchievements.TryGetValue(achievementPrototype.Id, out var achievData);
                CreatePanelFromModel(achievementPrototype, achievData);
            }
        }

        private void CreatePanelFromModel(AchievementPrototype achievementPrototype, AchievementData achievData)
        {
            var panel = Instantiate(_prefabPanel.gameObject, _container).GetComponent<AchievementsPanel>();

            // Defaults for an achievement that was never saved: Ready with zero progress.
            var status = StatusAchievement.Ready;
            var count = 0;

            if (achievData != null)
            {
                status = achievData.Status;
                // Count rather than Progress, so list achievements show the number of collected
                // ids.
                count = achievData.Count;
            }

            panel.Initialize(achievementPrototype, count, status);
        }
    }
}
