/*
 * Data rules for list achievements: each distinct matching asset id is stored once, and the entry
 * completes when the number of stored ids reaches the target.
 */
using System.Linq;

namespace WELVIZA.Achievements
{
    public class ListIdsAchievementDataController : IAchievementDataController<ListIdsAchievementData>
    {
        public ListIdsAchievementData NewData(int id)
        {
            return new ListIdsAchievementData {
                Id = id,
                _listOfIdPrototype = new System.Collections.Generic.List<int>(),
                Status = StatusAchievement.Ready
            };
        }

        public ListIdsAchievementData UpdateData(ListIdsAchievementData achievData, int id, int targetValue)
        {
            // Repeats are ignored, so collecting one asset twice never advances the count.
            // Example: with ids {5, 7} and target 3, id 7 changes nothing, while id 9 makes three
            // and sets Completed.
            if (achievData._listOfIdPrototype.Contains(id) == false)
            {
                achievData._listOfIdPrototype.Add(id);
                if (achievData._listOfIdPrototype.Count >= targetValue)
                {
                    achievData.Status = StatusAchievement.Completed;
                }
            }

            return achievData;
        }

        public bool CheckTypeAchievement(AchievementPrototype achievPrototype, IGameAsset prototype)
        {
            if (!(achievPrototype is AchievementByListIdPrototype achievCollectForIdSO))
                return false;
            // Null slots in the serialized list are skipped.
            if (achievCollectForIdSO.GetListPrototype.FirstOrDefault(item => (item != null) && item.Id == prototype.Id) == null)
                return false;
            return true;
        }
    
    }
}
