/*
 * Builds the panel for one collection from a CollectionPrototype: it sets the title, instantiates
 * an item UI for each collection item and, outside notifier mode, a reward UI that refers back to
 * this panel. In notifier mode the item matching newItem gets a CollectPoint registered with the
 * RewardManager, and no reward UI is built. Afterwards a caller can refresh a single item's count
 * with UpdateCount, or spawn sparkle effects with LightUp and destroy them with
 * DeleteAllSpawnedVfx.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using SolroLix.Extensions;
using SolroLix.Helpers;

public class CollectionPanelUI : MonoBehaviour
{
    /// <summary>
    /// Read by UpdateFromModel and CreateCollectionItemFromModel, so it has to be set before
    /// SetAssetModel is called.
    /// </summary>
    public bool isForNotifier = false;

    /// <summary>
    /// Sparkle instances spawned by LightUp and destroyed by DeleteAllSpawnedVfx.
    /// </summary>
    private List<GameObject> vfxs = new List<GameObject>();

    /// <summary>
    /// Read only in notifier mode, where items are compared with it by Id.
    /// </summary>
    [NonSerialized] public CollectableWorldObjectAsset newItem;

    [Space(3f)]
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private RectTransform itemsContainer;

    [SerializeField] private RectTransform rewardContainer;

    [SerializeField] private GameObject collectionItemUIPrefab;

    [SerializeField] private GameObject collectionRewardUIPrefab;
    private CollectionRewardUI collectionRewardUI;

    [SerializeField] private CollectionPrototype assetModel;
    /// <summary>
    /// Holds one entry per item in assetModel.Items, in the same order; UpdateCount and LightUp
    /// search it by Id.
    /// </summary>
    private List<CollectionItemUI> collectionItems = new List<CollectionItemUI>();


    [SerializeField] private GameObject ItemSparkleYellow;

    [Space(7f)]
    [Header("Collection notification settings")]
    [SerializeField] private GameObject collectionItemUIBorder;

    public void SetAssetModel(CollectionPrototype model)
    {
        assetModel = model;
        // Each call instantiates new item UIs and appends them to collectionItems, so it is meant
        // to be called once per panel.
        UpdateFromModel();
    }

    public CollectionPrototype AssetModel => assetModel;

    private void UpdateFromModel()
    {
        print(assetModel.Title ?? "");
        title.text = assetModel.Title;

        foreach (var item in assetModel.Items)
        {
            collectionItems.Add(CreateCollectionItemFromModel(item));
        }

        if (!isForNotifier)
        {
            CreateCollectionRewardFromModel(assetModel);
        }

        // Makes the layout size itself around the children instantiated above in this frame,
        // instead of on the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    private void CreateCollectionRewardFromModel(CollectionPrototype collectionPrototype)
    {
        GameObject rewardInstance = Instantiate(collectionRewardUIPrefab, rewardContainer);
        collectionRewardUI = rewardInstance.GetComponent<CollectionRewardUI>();
        collectionRewardUI.Initialize(this, collectionPrototype);
    }

    private CollectionItemUI CreateCollectionItemFromModel(CollectionItemPrototype model)
    {
        GameObject itemInstance = Instantiate(collectionItemUIPrefab, itemsContainer);
        CollectionItemUI itemUI = itemInstance.GetComponent<CollectionItemUI>();
        itemUI.SetCollectionItemModel(model);
        // The && short-circuits, so newItem is only read in notifier mode. Only the item whose Id
        // equals the collected asset's Id gets a Collection CollectPoint, registered with the
        // RewardManager under its Point and transform.
        if (isForNotifier && model.Id == newItem.Id)
        {
            var point = itemInstance.AddComponent<CollectPoint>();
            point.SetPointType(PointType.Collection);
            SingletonMonoBehaviour<RewardManager>.Instance.RegisterMeAs(point.Point, point.transform);
        }

        // Called with false when an item is created; UpdateCount calls it with true when
        // refreshing.
        itemUI.UpdateItemCount(false);
        return itemUI;
    }

    /// <summary>
    /// Refreshes only the first item UI whose model Id matches and stops there; if nothing matches,
    /// it does nothing.
    /// </summary>
    public void UpdateCount(IGameAsset asset)
    {
        foreach (var item in collectionItems)
        {
            if (item.GetCollectionItemModel().Id == asset.Id)
            {
                item.UpdateItemCount(true);
                return;
            }
        }
    }

    /// <summary>
    /// Spawns one sparkle under the first matching item and records it. The prefab's local x and y
    /// are kept, and z is set to -70. When no item matches, nothing is spawned.
    /// </summary>
    public void LightUp(CollectableWorldObjectAsset asset)
    {
        foreach (var item in collectionItems)
        {
            if (item.GetCollectionItemModel().Id == asset.Id)
            {
                GameObject vfx = Instantiate(ItemSparkleYellow, item.transform);
                vfxs.Add(vfx);
                vfx.transform.localPosition = new Vector3(vfx.transform.localPosition.x, vfx.transform.localPosition.y, -70f);
                return;
            }
        }
    }

    public void DeleteAllSpawnedVfx()
    {
        foreach (var vfx in vfxs)
        {
            Destroy(vfx);
        }
    }
}
