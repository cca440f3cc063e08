/*
 * Holds a quest's ordered task list and its optional reward. The task list is returned directly,
 * so callers change the serialized list itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.QuestSystem;

public class QuestPrototype : GameAssetPrototype, IRewarder, IQuestCollection<TaskPrototype>
{
    [SerializeField] private RewardPrototype _rewardPrototype;
    [SerializeField] private List<TaskPrototype> allTasks = new List<TaskPrototype>();

    public IEnumerable<IReward> GetReward()
    {
        // An empty sequence stands in for a missing reward prototype.
        return _rewardPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
    }

    public IList<TaskPrototype> GetCollection()
    {
        return allTasks;
    }

    IEnumerable<IGameAsset> IQuestCollection.GetCollection()
    {
        return GetCollection().OfType<GameAssetPrototype>();
    }
}
