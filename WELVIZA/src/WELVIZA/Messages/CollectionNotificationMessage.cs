/*
 * Same payload as CollectAssetMessage under a separate type, because the broker picks listeners by
 * the message's runtime type.
 */
namespace WELVIZA.Messages
{
    public readonly struct CollectionNotificationMessage : IMessage
    {
        public readonly CollectableWorldObjectAsset CollectableWorldObjectAsset;

        public CollectionNotificationMessage(CollectableWorldObjectAsset collectableWorldObjectAsset)
        {
            this.CollectableWorldObjectAsset = collectableWorldObjectAsset;
        }
    }
}
