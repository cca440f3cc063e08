/*
 * Maps each basket move type to a gold amount and a rating amount, and Reward looks both up for
 * one move type and returns them as a (gold, rating) pair. The two tables hold the same values,
 * rising from 1 for a static basket to 5 for one moving on both axes.
 */
using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
    public static class ScoreManagerBB
    {
        private static SerializedDictionary<BasketBB.MoveType, int> _gold
            = new SerializedDictionary<BasketBB.MoveType, int>()
            {
                { BasketBB.MoveType.Static, 1 },
                { BasketBB.MoveType.DynamicVertical, 2 },
                { BasketBB.MoveType.DynamicHorizontal, 3 },
                { BasketBB.MoveType.DynamicBothAxis, 5 }
            };

        private static SerializedDictionary<BasketBB.MoveType, int> _rating
            = new SerializedDictionary<BasketBB.MoveType, int>()
            {
                { BasketBB.MoveType.Static, 1 },
                { BasketBB.MoveType.DynamicVertical, 2 },
                { BasketBB.MoveType.DynamicHorizontal, 3 },
                { BasketBB.MoveType.DynamicBothAxis, 5 }
            };

        public static (int, int) Reward(BasketBB.MoveType moveType) => (_gold[moveType], _rating[moveType]);
    }
}
