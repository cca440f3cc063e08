using Spine.Unity;
using UnityEngine;

/// <summary>
/// A character: its location model and its dialogue portrait.
/// </summary>
[CreateAssetMenu(fileName = "CharacterPrototype", menuName = "AssetModels/Character")]
public class CharacterPrototype : WorldObjectAssetPrototype
{
    [SerializeField] private SkeletonDataAsset _locationSkeletonDataAsset;
    [SerializeField] private SkeletonDataAsset _uiSkeletonDataAsset;

    public SkeletonDataAsset LocationSkeletonDataAsset => _locationSkeletonDataAsset;
    public SkeletonDataAsset UISkeletonDataAsset => _uiSkeletonDataAsset;
}
