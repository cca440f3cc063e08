using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The outfits offered in the customization mini-game, right and wrong ones.
/// </summary>
public class CustomizationMiniGamePrototype : MiniGamePrototype
{
    [SerializeField] private List<CustomizationMiniGameAssetSO> _clothes = new List<CustomizationMiniGameAssetSO>();

    public List<CustomizationMiniGameAssetSO> Clothes => _clothes;
}
