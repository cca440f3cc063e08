/*
 * Serializable inspector data pairing a difficulty with its ordered basket move types, read back
 * as a tuple through Data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
    [System.Serializable]
    public struct DifficultyBB
    {
        [SerializeField] private Difficulty _difficulty;
        [SerializeField] private List<BasketBB.MoveType> _moves;
        [SerializeField] private int _rankToUnlock;

        public (Difficulty, List<BasketBB.MoveType>) Data()
        {
            return (_difficulty, _moves);
        }
    }
}
