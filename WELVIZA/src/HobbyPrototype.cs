using UnityEngine;

/// <summary>
/// A hobby the player can pick as an interest during character setup.
/// </summary>
[CreateAssetMenu(fileName = "HobbyPrototype", menuName = "GameAssets/Hobby")]
public class HobbyPrototype : GameAssetPrototype
{
}
