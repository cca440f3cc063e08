using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Minigames.Basketball;

namespace WELVIZA.Assets
{
    /// <summary>
    /// One basketball difficulty: the hoop's move for each throw in turn.
    /// </summary>
    public class BasketballDifficultySO : BaseDifficultySO
    {
        [SerializeField] private DifficultyBB _difficulty;

        public (Difficulty, List<BasketBB.MoveType>) Data() => _difficulty.Data();
    }
}
