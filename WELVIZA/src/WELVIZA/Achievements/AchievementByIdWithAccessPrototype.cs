/*
 * Id-based achievement that also names a second asset, whose completed epoch decides whether the
 * task is offered.
 */
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class AchievementByIdWithAccessPrototype : AchievementByIdPrototype
    {
        [SerializeField]
        private GameAssetPrototype _prototypeForAccess;

        public GameAssetPrototype GetPrototypeForAccess()
        {
            return _prototypeForAccess;
        }
    }
}
