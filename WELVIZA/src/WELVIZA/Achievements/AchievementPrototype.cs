/*
 * Base asset for every achievement kind: it holds the serialized target count, sort priority and
 * an optional reward asset. GetReward returns an empty sequence when no reward asset is set, so
 * callers need no null check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.QuestSystem;

namespace WELVIZA.Achievements
{
    public abstract class AchievementPrototype : GameAssetPrototype, IPriority, IRewardGranter, IRewarder
    {
        [SerializeField]
        private int maxcount;
        [SerializeField]
        private int _priority;
        [SerializeField]
        private RewardPrototype _rewardPrototype;

        public virtual int MaxCount => maxcount;

        public IEnumerable<IReward> GetReward()
        {
            return _rewardPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
        }

        public int Priority => _priority;
    }
}
