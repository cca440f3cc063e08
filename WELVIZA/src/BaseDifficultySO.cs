using UnityEngine;
using WELVIZA.Architecture;

/// <summary>
/// Base of a master mini-game's difficulty asset; each game downcasts it to its own settings.
/// </summary>
public abstract class BaseDifficultySO : BaseScriptableObject
{
    [Tooltip("Difficulty name shown to the player")]
    [SerializeField] private string _name;

    public string Name => _name;
}
