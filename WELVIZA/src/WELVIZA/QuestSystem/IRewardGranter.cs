/*
 * Reads the implementer's rewards and applies each one to currencies or the furniture inventory.
 */
using System.Collections.Generic;
using WELVIZA.Currencies;
using WELVIZA.MasterGame;

namespace WELVIZA.QuestSystem
{
    /// <summary>
    /// Grants currency and item rewards and returns the reward list.
    /// </summary>
    public interface IRewardGranter : IRewarder
    {
        /// <summary>
        /// Currency rewards go straight to their type; item rewards are sorted by asset type. Any
        /// other reward kind is skipped. The returned list comes from a second GetReward call.
        /// </summary>
        IEnumerable<IReward> GrantReward()
        {
            foreach (var reward in GetReward())
            {
                switch (reward)
                {
                    case CurrencyReward currencyReward:
                        CurrenciesManager.Instance.AddToCurrency(currencyReward._type, currencyReward.Count);
                        break;
                    case ItemReward:
                        var itemReward = (ItemReward)reward;
                        GrantItemReward(itemReward, reward);
                        break;
                }
            }
            return GetReward();
        }


        /// <summary>
        /// Furniture assets go to the inventory and currency assets to their currency; other asset
        /// types grant nothing. The amount comes from the reward's Count.
        /// </summary>
        private static void GrantItemReward(ItemReward itemReward, IReward reward)
        {
            switch (itemReward.GameAsset)
            {
                case FurniturePrototype furniturePrototype:
                    FurnitureInventory.AddInventoryAmount(furniturePrototype, reward.Count);
                    break;
                case CurrencyPrototype currencyPrototype:
                    CurrenciesManager.Instance.AddToCurrency(currencyPrototype.GetCurrencyType(), reward.Count);
                    break;
            }
        }
    }
}
