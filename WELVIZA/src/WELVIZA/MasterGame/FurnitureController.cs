/*
 * Builds the furniture objects for one player room from its saved data. Initialize stores the room
 * data and rebuilds: each object created earlier is destroyed, then each FurnitureData entry is
 * matched by FurnitureId to a prototype from the manager, and its prefab is instantiated under
 * this transform with a FurnitureConfigHolder. The dictionary maps each data entry to the holder
 * that shows it, and AddFurniture and RemoveFurniture let other code keep it in step as pieces are
 * placed or taken away.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;

namespace WELVIZA.MasterGame
{
    public class FurnitureController : MonoBehaviour
    {
        private PlayerRoomData _data;
        /// <summary>
        /// Holder for each data entry; Clear destroys the objects held here.
        /// </summary>
        private readonly Dictionary<FurnitureData, FurnitureConfigHolder> _furniture = new Dictionary<FurnitureData, FurnitureConfigHolder>();

        public void Initialize(PlayerRoomData data, FurnitureManager manager = null)
        {
            _data = data;
            UpdateState(manager);
        }

        private void UpdateState(FurnitureManager manager)
        {
            Clear();

            var prototypes = manager.GetAvailableFurniture();

            foreach (var furnitureData in _data.Furnitures)
            {
                CreateFurniture(furnitureData, prototypes, manager);
            }
        }

        private void CreateFurniture(FurnitureData data, IEnumerable<FurniturePrototype> prototypes, FurnitureManager manager)
        {
            var prototype = prototypes.FirstOrDefault(p => p.Id == data.FurnitureId);
            // A data entry whose prototype is no longer available is logged and skipped, so the
            // rest of the room still loads.
            if (prototype.IsNullOrDefault())
            {
                Debug.LogError(string.Format("[{0}] Try to instance furniture which ALREADY NOT EXISTS as prototype", GetType()));
                return;
            }
            // The instance becomes a child of this controller, so the localPosition set in
            // AddFurniture is relative to the room.
            var holder = Instantiate(prototype.Prefab, transform).AddComponentOnce<FurnitureConfigHolder>();
            holder.Prototype = prototype;
            holder.FurnitureDataId = data.Id;
            // The z of the saved position carries the draw order: Position (3, 1, 5) sorts at
            // order 5, while AddFurniture places the object from the position with the Z axis
            // ignored.
            holder.Renderer.sortingOrder = (int)data.Position.z;
            holder.SetManager(manager);
            AddFurniture(data, holder);
        }
        public void AddFurniture(FurnitureData data, FurnitureConfigHolder holder)
        {
            holder.transform.localPosition = data.Position.IgnoreAxis(BaseExtensions.Vector3Axises.Z);
            // Adding and then assigning means a repeated data entry replaces the stored holder
            // instead of throwing, as Dictionary.Add would on a duplicate key.
            if (!_furniture.ContainsKey(data))
            {
                _furniture.Add(data, null);
            }

            _furniture[data] = holder;
            
        }

        public void RemoveFurniture(FurnitureData data)
        {
            // Only drops the entry; the object itself is not destroyed here.
            _furniture.Remove(data);
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the old objects can still exist
        /// while UpdateState creates the new ones.
        /// </summary>
        private void Clear()
        {
            while (_furniture.Count > 0)
            {
                var first = _furniture.First();
                Destroy(first.Value.gameObject);
                _furniture.Remove(first.Key);
            }
        }
    }
}
