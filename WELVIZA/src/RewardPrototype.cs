/*
 * Reward asset listing currency and item rewards. GetReward yields all currency rewards first,
 * then the item rewards, as one IReward sequence. Item entries are turned from their serialized
 * data into ItemReward objects on first use, and that query is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;

[CreateAssetMenu(fileName = "RewardPrototype", menuName = "AssetModels/Reward")]
public class RewardPrototype : GameAssetPrototype, IRewarder
{
    [SerializeField]
    private List<CurrencyReward> _allRewards;
    [SerializeField]
    private List<ItemRewardData> _itemRewards;

    private IEnumerable<ItemReward> _itemRewardsList;

    public IEnumerable<IReward> GetReward()
    {
        return _allRewards.OfType<IReward>().Concat(GetItems().OfType<IReward>());
    }

    private IEnumerable<ItemReward> GetItems()
    {
        if (_itemRewardsList.IsNullOrDefault())
        {
            // Select is deferred, so the cache stores the query itself and new ItemReward values
            // are built on each enumeration; Count, read from Amount, becomes _current.
            _itemRewardsList = _itemRewards.Select(i => new ItemReward { _asset = i._asset, _current = i.Count });
        }

        return _itemRewardsList;
    }

    [Serializable]
    public struct ItemRewardData : IReward
    {
        public GameAssetPrototype _asset;
        public int Amount;

        public object GameAsset { get => _asset; }
        public int Count { get => Amount; }
    }
}
