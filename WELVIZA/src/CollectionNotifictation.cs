/*
 * Listens for collection-notification messages while enabled. For each message it spawns a fresh
 * container with a collection panel in notifier mode, showing the collection that holds the
 * collected asset. The subscription is taken in OnEnable and disposed in OnDisable, so a message
 * that arrives while the component is disabled produces no panel. The collection is found by
 * scanning every collection's items for a matching Id.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using WELVIZA.Messages;
using SolroLix.Helpers;

public class CollectionNotifictation : MonoBehaviour
{
    [SerializeField] private GameObject container;
    [SerializeField] private GameObject collectionPanelPrefab;

    /// <summary>
    /// Holds only the most recently created panel; earlier panels stay in the hierarchy without a
    /// reference here.
    /// </summary>
    private CollectionPanelUI _panel;
    /// <summary>
    /// Subscription handle; it is set to null after disposal, so a second OnDisable does nothing.
    /// </summary>
    private IDisposable _disposable;

    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<CollectionNotificationMessage>(OnMessage);
    }
    
    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    private void OnMessage(CollectionNotificationMessage message)
    {
        NewCollectionItemPlayerCollect(message.CollectableWorldObjectAsset);
        
    }

    private void NewCollectionItemPlayerCollect(CollectableWorldObjectAsset asset)
    {
        GameObject parent = Instantiate(container, transform);
        GameObject panelInstance = Instantiate(collectionPanelPrefab, parent.transform);
        _panel = panelInstance.GetComponent<CollectionPanelUI>();

        // Both fields must be set before SetAssetModel, because that call builds the item UIs at
        // once and reads isForNotifier and newItem while doing so.
        _panel.isForNotifier = true;
        _panel.newItem = asset;
        _panel.SetAssetModel(GetPrototype(asset));
    }

    /// <summary>
    /// Returns the first collection, in GetAllCollections order, that has an item with the asset's
    /// Id, or null when no item matches.
    /// </summary>
    private CollectionPrototype GetPrototype(CollectableWorldObjectAsset asset)
    {
        var collections = SingletonMonoBehaviour<CollectionManager>.Instance.GetAllCollections();
        foreach (var collection in collections)
        {
            foreach (var item in collection.Items)
            {
                if (asset.Id == item.Id)
                {
                    return collection;
                }
            }  
        }

        return null;
    }
}
