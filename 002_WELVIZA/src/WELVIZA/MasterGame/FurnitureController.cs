using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
    public class FurnitureController : MonoBehaviour
    {
        private PlayerRoomData _data;
        private readonly Dictionary<FurnitureData, FurnitureConfigHolder> _furniture = new Dictionary<FurnitureData, FurnitureConfigHolder>();

        /// <summary>
        /// manager is optional in the signature, but UpdateState uses it directly, so a manager is
        /// required.
        /// </summary>
        public void Initialize(PlayerRoomData data, FurnitureManager manager = null)
        {
            _data = data;
            UpdateState(manager);
        }

        private void UpdateState(FurnitureManager manager)
        {
            // Everything spawned earlier is destroyed first, so calling this again rebuilds the
            // room from the data.
            Clear();

            var prefabs = manager.GetAvailableFurniture();

            foreach (var obj in _data.Furnitures)
            {
                CreateFurniture(obj, prefabs, manager);
            }
        }

        private void CreateFurniture(FurnitureData data, IEnumerable<FurniturePrototype> prefabs, FurnitureManager manager)
        {
            // Furniture whose prototype is no longer available is logged and skipped; the rest of
            // the room still loads.
            var prefab = prefabs.FirstOrDefault(p => p.Id == data.FurnitureId);
            if (prefab.IsNullOrDefault())
            {
                Debug.LogError(string.Format("[{0}] Try to instance furniture which ALREADY NOT EXISTS as prototype", GetType()));
                return;
            }
            var obj = Instantiate(prefab.Prefab, transform).AddComponentOnce<FurnitureConfigHolder>();
            obj.Prototype = prefab;
            obj.FurnitureDataId = data.Id;
            // Position.z holds the sort order, cut to an int; the placed position ignores one
            // axis.
            obj.Renderer.sortingOrder = (int)data.Position.z;
            obj.SetManager(manager);
            AddFurniture(data, obj);
        }
        public void AddFurniture(FurnitureData data, FurnitureConfigHolder go)
        {
            go.transform.localPosition = data.Position.IgnoreAxis(BaseExtensions.Vector3Axises.Z);
            // Adding the same data again replaces the holder it maps to, so there is at most one
            // object per entry.
            if (!_furniture.ContainsKey(data))
            {
                _furniture.Add(data, null);
            }

            _furniture[data] = go;
            
        }

        public void RemoveFurniture(FurnitureData data)
        {
            // Only forgets the mapping; the GameObject is left to the caller.
            _furniture.Remove(data);
        }

        private void Clear()
        {
            while (_furniture.Count > 0)
            {
                var first = _furniture.First();
                // Destroy is deferred, but the entry is removed right away, so the loop still
                // ends.
                Destroy(first.Value.gameObject);
                _furniture.Remove(first.Key);
            }
        }
    }
}
