/*
 * Keeps a count for each furniture item in the player's inventory data, through one shared
 * PlayerInventoryDataController. Reads never create entries, and they report a missing or negative
 * count as 0. Writes first create a zero entry for an unknown id, then store the new amount
 * clamped to at least 0 and save. Every write saves the data, and creating a new entry saves once
 * more before the amount is set. Overloads that take an IGameAsset pass its Id on.
 */
using System.Linq;
using UnityEngine;

namespace WELVIZA.MasterGame
{
    public static class FurnitureInventory
    {
        /// <summary>
        /// A single static instance, created before the class is first used, backs all reads and
        /// writes.
        /// </summary>
        private static readonly PlayerInventoryDataController _dataController =
            new PlayerInventoryDataController();

        public static int GetInventoryAmount(IGameAsset gameAsset)
        {
            return GetInventoryAmount(gameAsset.Id);
        }

        public static int GetInventoryAmount(int gameAssetId)
        {
            // The ?. gives a nullable int, which is null when no entry exists for the id.
            var amount = FindFurnitureInventory(gameAssetId)?.Amount;
            if (amount == null || amount < 0)
            {
                return 0;
            }

            return (int)amount;
        }

        public static void SetInventoryAmount(IGameAsset gameAsset, int amount)
        {
            SetInventoryAmount(gameAsset.Id, amount);
        }

        public static void SetInventoryAmount(int gameAssetId, int amount)
        {
            var inventoryData = GetOrCreateFurnitureData(gameAssetId);
            SetInventoryAmount(inventoryData, amount);
        }

        public static void AddInventoryAmount(int gameId, int difference)
        {
            var inventoryData = GetOrCreateFurnitureData(gameId);
            // Example: a stored 2 with difference -5 gives -3, which is logged as an error and
            // saved as 0; int.MaxValue plus 1 wraps to int.MinValue and is also saved as 0.
            SetInventoryAmount(inventoryData, inventoryData.Amount + difference);
        }

        public static void AddInventoryAmount(IGameAsset gameAsset, int difference)
        {
            AddInventoryAmount(gameAsset.Id, difference);
        }

        private static void SetInventoryAmount(FurnitureInventoryData inventoryData, int amount)
        {
            if (amount < 0)
            {
                Debug.LogError(string.Format("[{0}] Save negative amount for [{1}]!!!", typeof(FurnitureInventory), inventoryData.FurnitureId));
            }
            // With int.MaxValue as the upper bound, only the lower bound of 0 ever takes effect.
            inventoryData.Amount = Mathf.Clamp(amount, 0, int.MaxValue);
            _dataController.SaveData();
        }

        private static FurnitureInventoryData GetOrCreateFurnitureData(int gameAssetId)
        {
            var inventoryData = FindFurnitureInventory(gameAssetId);
            if (inventoryData == null)
            {
                inventoryData = new FurnitureInventoryData();
                inventoryData.FurnitureId = gameAssetId;
                inventoryData.Amount = 0;
                // The new entry goes into the shared list, so later FindFurnitureInventory calls
                // find it.
                _dataController.Data.FurnitureInventory.Add(inventoryData);
                _dataController.SaveData();
            }

            return inventoryData;
        }

        private static FurnitureInventoryData FindFurnitureInventory(int gameAssetId)
        {
            // First match by FurnitureId; if an id has several entries, only the first is read or
            // changed.
            return _dataController.Data.FurnitureInventory.FirstOrDefault(d => d.FurnitureId == gameAssetId);
        }
    }
}
