/*
 * Adds a list of placed items to a collect task, each pairing an item asset with a world position.
 * The item list joins the base items, and both position lookup and membership tests match items by
 * asset Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TakeAssetTaskPrototype : BaseCollectTaskPrototype
{
    [SerializeField] private List<Item> _items = new List<Item>();

    public override List<CollectionItemPrototype> GetItems()
    {
        var list = new List<CollectionItemPrototype>();

        list.AddRange(base.GetItems());
        // The base items come first, followed by this task's items.
        list.AddRange(_items.Select(item => item.Asset));
        return list;
    }

    public override Vector3 GetPositionForItem(CollectionItemPrototype prototype)
    {
        // Matching by Id means the first entry wins when two share an Id.
        var item = _items.FirstOrDefault(i => i.Asset.Id == prototype.Id);
        var index = _items.IndexOf(item);

        // Returns the zero vector when no entry has a matching Id.
        return index >= 0 ? _items[index].Position : default;
    }

    public override bool IsItemFromThisCollection(IGameAsset asset)
    {
        return _items.Any(i => i.Asset.Id == asset.Id);
    }

    [Serializable]
    public class Item
    {
        public CollectionItemPrototype Asset;
        public Vector3 Position;
    }
}
