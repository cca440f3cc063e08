/*
 * World object asset that adds a read-only layer mask set in the inspector.
 */
using UnityEngine;

public class InteractableAssetPrototype : WorldObjectAssetPrototype
{
    [SerializeField]
    private LayerMask _layer;

    public LayerMask Layer { get => _layer; }
    
}
