using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Words put before and after the player's name to make a random nickname.
/// </summary>
[CreateAssetMenu(fileName = "NicknameListSO", menuName = "GameAssets/NicknameList")]
public class NicknameListSO : ScriptableObject
{
    [field: SerializeField] public List<string> Prefix { get; private set; }
    [field: SerializeField] public List<string> Postfix { get; private set; }
}
