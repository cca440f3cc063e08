using UnityEngine;

/// <summary>
/// The asset of game-wide settings that GameAssetsReferencesSO points at.
/// </summary>
[CreateAssetMenu(fileName = "GlobalGameSettingsConfig", menuName = "Settings/GlobalGameSettingsConfig")]
public class GlobalGameSettingsConfig : ScriptableObject
{
}
