/*
 * Achievement counted over every asset of one category, chosen by the serialized TypeAchievements
 * value.
 */
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class AchievementByTypePrototype : AchievementPrototype
    {
        [SerializeField]
        private TypeAchievements _typePrototype;
        public TypeAchievements TypePrototype => _typePrototype;
    }
}
