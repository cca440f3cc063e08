using System;
using UnityEngine;

/// <summary>
/// Reward asset with its amount and the icon shown for it.
/// </summary>
[Serializable]
public class IconGameAssetReward
{
    public GameAssetPrototype GameAssetPrototype;
    public int Count;
    public Sprite Icon;
}
