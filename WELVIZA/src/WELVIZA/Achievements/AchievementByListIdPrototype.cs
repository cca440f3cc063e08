/*
 * Achievement over a list of target assets; its target count is the list length, so it needs each
 * listed asset once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class AchievementByListIdPrototype : AchievementPrototype
    {
        [SerializeField]
        private List<GameAssetPrototype> _listPrototype; 
        public List<GameAssetPrototype> GetListPrototype => _listPrototype; 

        public override int MaxCount => _listPrototype.Count;
    }
}
