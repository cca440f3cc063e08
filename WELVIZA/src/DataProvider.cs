/*
 * Static access point over SaveData.Instance for collected item quantities and the last visited
 * scene. Instance points to whichever DataProvider ran Awake last.
 */
using UnityEngine;

public class DataProvider : MonoBehaviour
{
    private SaveData mainSaveData;

    public static DataProvider Instance { get; private set; }

    private void Awake()
    {
        Instance = this;

        mainSaveData = SaveData.Instance;
    }

    public int ReturnQuantity(int id)
    {
        // An id with no saved entry counts as 0.
        return mainSaveData.GetItemById(id)?.quantity ?? 0;
    }

    public GameSceneSO GetLastScene()
    {
        return mainSaveData.LastLocation;
    }

    public void SetLastLocationInSaveData(GameSceneSO lastLocation)
    {
        mainSaveData.LastLocation = lastLocation;
    }


    public void SaveCollectableItem(CollectionItemPrototype asset) => SaveCollectableItem(asset.Id);

    public void SaveCollectableItem(int id, int amount = 1)
    {
        CollectedDataItem itemInfo = mainSaveData.GetItemById(id);

        if (itemInfo == null)
        {
            // The first save of an id creates an entry holding exactly amount.
            itemInfo = new CollectedDataItem { quantity = amount, itemId = id };
        }
        else
        {
            itemInfo.quantity += amount;
        }

        mainSaveData.UpdateItem(itemInfo);
    }

    public void SubtractCollectableItem(CollectionItemPrototype asset) => SubtractCollectableItem(asset.Id);

    /// <summary>
    /// Missing ids are ignored; a quantity of 2 with the default amount becomes 1, and an entry
    /// already at 0 or below is left unchanged but still passed to UpdateItem.
    /// </summary>
    public void SubtractCollectableItem(int id, int amount = 1)
    {
        CollectedDataItem itemInfo = mainSaveData.GetItemById(id);

        if (itemInfo == null) return;

        if (itemInfo.quantity > 0)
        {
            itemInfo.quantity -= amount;
            itemInfo.itemId = id;
        }
        
        mainSaveData.UpdateItem(itemInfo);
    }
}
