/*
 * Two extension helpers for quest data with no shared state: one walks nested quest collections
 * depth-first and appends items of a requested type to a caller-supplied list, the other totals
 * currency rewards across task prototypes per currency.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZA.Currencies;
using WELVIZA.QuestSystem;

namespace WELVIZA.QuestSystem
{
    public static class QuestExtensions
    {
        /// <summary>
        /// Depth-first flattening: matching items are collected and not searched further, while
        /// nested collections are walked.
        /// </summary>
        public static void GrabOnlyTyped<T>(this IEnumerable<object> getCollection, ref List<T> quests)
        {
            // The quests list must already exist; results are appended, so anything it held before
            // stays in it.
            foreach (var questElement in getCollection)
            {
                switch (questElement)
                {
                    case T q:
                        quests.Add(q);
                        break;
                    case IQuestCollection collection:
                        GrabOnlyTyped(collection.GetCollection(), ref quests);
                        break;
                }
            }
        }

        public static Dictionary<Currency, int> CalculateReward(this IEnumerable<TaskPrototype> taskPrototypes)
        {
            // These three currencies are always present, even at 0, so callers can index them
            // without checking.
            Dictionary<Currency, int> dictionary = new Dictionary<Currency, int>()
            {
                [Currency.KnowledgeMagic] = 0,
                [Currency.Coins] = 0,
                [Currency.PlayerExperience] = 0
            };

            foreach (TaskPrototype task in taskPrototypes)
            {
                // Only currency rewards are counted here; item rewards of any kind are left out of
                // the totals.
                IEnumerable<CurrencyReward> rewards = task.GetReward().OfType<CurrencyReward>();
                foreach (CurrencyReward currencyReward in rewards)
                {
                    if (!dictionary.ContainsKey(currencyReward._type))
                        dictionary.Add(currencyReward._type, 0);
                    // Amounts add up across tasks: two tasks each giving 5 Coins leave Coins at
                    // 10.
                    dictionary[currencyReward._type] += currencyReward._current;
                }
            }

            return dictionary;
        }
    }
}
