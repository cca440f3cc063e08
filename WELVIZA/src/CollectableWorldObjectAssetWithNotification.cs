using WELVIZA.Messages;

/// <summary>
/// Для объектов, которые выводят уведомление о появившемся объекте в коллекции
/// </summary>
public class CollectableWorldObjectAssetWithNotification : CollectableWorldObjectAsset
{
    /// <summary>
    /// Publishes the notice and saves the item before base.OnClick destroys the object.
    /// </summary>
    public override void OnClick()
    {
        new CollectionNotificationMessage(this).Publish();
        
        DataProvider.Instance.SaveCollectableItem(AssetModel);
        base.OnClick();
    }
}
