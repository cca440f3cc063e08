using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Encyclopedia;

/// <summary>
/// A set of collectable items shown as one album page; a full set can be exchanged for the reward.
/// </summary>
[CreateAssetMenu(fileName = "CollectionPrototype", menuName = "AssetModels/Collection")]
public class CollectionPrototype : GameAssetPrototype, IPriority, IRewarder
{
    [SerializeField] private List<CollectionItemPrototype> _items;
    [SerializeField] private RewardPrototype _reward;
    [SerializeField] private List<Age> _ages;
    [SerializeField] private int _priority;

    public List<CollectionItemPrototype> Items => _items;
    public RewardPrototype Reward => _reward;
    public int Priority => _priority;

    public IEnumerable<IReward> GetReward()
    {
        return _reward?.GetReward() ?? Enumerable.Empty<IReward>();
    }

    public bool IsAssociatedWithAge(Age age)
    {
        return _ages.Contains(age);
    }

    /// <summary>
    /// True when the collection belongs to any of the given ages.
    /// </summary>
    public bool IsAssociatedWithAge(IEnumerable<Age> ages)
    {
        return ages.Any(IsAssociatedWithAge);
    }
}
