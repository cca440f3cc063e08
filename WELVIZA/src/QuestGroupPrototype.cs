/*
 * Groups quests into one asset tied to a scene location, exposing its quests, its reward and that
 * location. GetScenePrototype hides the base member and, like GetSceneSO, returns the serialized
 * location.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.QuestSystem;

public class QuestGroupPrototype : GameAssetPrototype, IRewarder, IQuestCollection<QuestPrototype>, IChangeScene
{
    [SerializeField] private GameSceneSO _location;
    [SerializeField] private RewardPrototype _rewardPrototype;

    [SerializeField] private List<QuestPrototype> allQuests = new List<QuestPrototype>();

    [Tooltip("Not used anymore")]
    [HideInInspector, SerializeField, System.Obsolete("This property is obsolete. Use _rewardPrototype instead.")]
    private List<CurrencyReward> _reward = new List<CurrencyReward>();

    public IEnumerable<IReward> GetReward()
    {
        // With no reward prototype assigned, an empty sequence is returned instead of null.
        return _rewardPrototype?.GetReward() ?? Enumerable.Empty<IReward>();
    }

    public new GameSceneSO GetScenePrototype()
    {
        return _location;
    }

    public IList<QuestPrototype> GetCollection()
    {
        return allQuests;
    }

    IEnumerable<IGameAsset> IQuestCollection.GetCollection()
    {
        // OfType drops null entries, so the untyped view may hold fewer items than the list.
        return GetCollection().OfType<GameAssetPrototype>();
    }

    public GameSceneSO GetSceneSO()
    {
        return _location;
    }
}
