/*
 * Asset that maps each difficulty of the basketball mini game to the list of basket move types.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Minigames.Basketball;

[CreateAssetMenu(fileName = "DifficultySettingsBB", menuName = "ScriptableObjects/Basketball/DifficultySettings", order = 1)]
public class BasketballMiniGamePrototype : MasterGameMiniGamePrototype, IGameAsset
{
    [Header("Main")]
    [SerializeField] private List<DifficultyBB> _difficultySettings;

    public List<BasketBB.MoveType> Moves(Difficulty difficulty)
    {
        // Uses the first entry whose difficulty matches; with no match FirstOrDefault yields the
        // default value.
        return _difficultySettings.FirstOrDefault(i => i.Data().Item1 == difficulty)
           .Data().Item2;
    }
}
