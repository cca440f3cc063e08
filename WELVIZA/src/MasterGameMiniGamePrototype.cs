/*
 * Mini-game asset pairing its scene with a list of difficulty settings, both exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterGameMiniGamePrototype : GameAssetPrototype, IGameAsset
{
    [SerializeField] 
    private GameSceneSO _scene;

    [SerializeField]
    private List<BaseDifficultySO> _listDifficulty;

    /// <summary>
    /// Returns the serialized list itself; no copy is made.
    /// </summary>
    public List<BaseDifficultySO> ListDifficulty
    {
        get => _listDifficulty;
    }

    public GameSceneSO Scene
    {
        get => _scene;
    }
}
