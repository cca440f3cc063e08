/*
 * Lists the items of the assigned collection and matches assets against them by id; subclasses may
 * override which items count and where each one sits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Task prototype of collecting NeedAmount items of a collection.
/// </summary>
public class BaseCollectTaskPrototype : TaskPrototype
{
    [SerializeField] private CollectionPrototype _collection;

    public virtual List<CollectionItemPrototype> GetItems()
    {
        // With no collection assigned, an empty list comes back, so IsItemFromThisCollection is
        // false for every asset.
        return _collection != null ? _collection.Items : new List<CollectionItemPrototype>();
    }

    public virtual Vector3 GetPositionForItem(CollectionItemPrototype prototype)
    {
        return prototype.Position;
    }

    public virtual bool IsItemFromThisCollection(IGameAsset asset)
    {
        return GetItems().Any(i => i.Id == asset.Id);
    }
}
