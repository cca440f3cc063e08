using UnityEngine;

/// <summary>
/// Task prototype of interacting with one world object.
/// </summary>
public class InteractTaskPrototype : TaskPrototype
{
    [SerializeField] private WorldObjectAssetPrototype _target;

    public WorldObjectAssetPrototype Target => _target;
}
