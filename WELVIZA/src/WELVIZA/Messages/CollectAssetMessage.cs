/*
 * Immutable message carrying a collectable world object asset; CollectionNotificationMessage has
 * the same payload but reaches different listeners.
 */
namespace WELVIZA.Messages
{
    public readonly struct CollectAssetMessage : IMessage
    {
        public readonly CollectableWorldObjectAsset CollectableWorldObjectAsset;

        public CollectAssetMessage(CollectableWorldObjectAsset collectableWorldObjectAsset)
        {
            this.CollectableWorldObjectAsset = collectableWorldObjectAsset;
        }
    }
}
