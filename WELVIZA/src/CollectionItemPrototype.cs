using UnityEngine;

/// <summary>
/// A collectable item of a collection; its world object is picked up on a location.
/// </summary>
[CreateAssetMenu(fileName = "CollectionItemPrototype", menuName = "AssetModels/CollectionItem")]
public class CollectionItemPrototype : WorldObjectAssetPrototype
{
}
