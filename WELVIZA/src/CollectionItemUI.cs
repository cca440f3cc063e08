/*
 * Shows one collection item: its sprite and title come from the assigned model, and its owned
 * count comes from DataProvider. A count of zero shows the cover and hides the count badge.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectionItemUI : MonoBehaviour
{
    [SerializeField] private Image itemImage;
    [SerializeField] private TextMeshProUGUI itemCountText;
    [SerializeField] private TextMeshProUGUI itemTitle;
    [SerializeField] private GameObject itemCountObject;
    [SerializeField] private GameObject cover;

    /// <summary>
    /// Must be set before UpdateItemCount runs, because that method reads its Id.
    /// </summary>
    public CollectionItemPrototype collectionItemModel;

    /// <summary>
    /// Stays 0 until UpdateItemCount runs, so UpdateGameObjectByModel shows 0 until then.
    /// </summary>
    private int _count; // Хранит информацию о кол-ве одного и того же элемента из коллекции

    public void SetCollectionItemModel(CollectionItemPrototype model)
    {
        collectionItemModel = model;
        UpdateGameObjectByModel();
    }

    public CollectionItemPrototype GetCollectionItemModel()
    {
        return collectionItemModel;
    }

    public void UpdateItemCount(bool animate)
    {
        // Without a DataProvider in the scene, the method returns and nothing changes.
        if (DataProvider.Instance == null) return;

        _count = DataProvider.Instance.ReturnQuantity(collectionItemModel.Id);

        if (_count == 0)
        {
            cover.SetActive(true);
            itemCountObject.SetActive(false);
            return;
        }

        cover.SetActive(false);
        itemCountObject.SetActive(true);
        itemCountText.text = _count.ToString();
        if (animate)
            itemCountObject.GetComponent<Animator>().SetTrigger("pop");
    }

    protected void UpdateGameObjectByModel()
    {
        if (collectionItemModel != null)
        {
            itemImage.sprite = collectionItemModel.Sprite;
            itemTitle.text = collectionItemModel.Title;
            itemCountText.text = _count.ToString();
        }
    }
}
