/*
 * Immutable message holding an IInteractableWorldObjectAsset reference, stored exactly as passed
 * to the constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct InteractWithAssetMessage : IMessage
    {
        public readonly IInteractableWorldObjectAsset Asset;

        public InteractWithAssetMessage(IInteractableWorldObjectAsset asset)
        {
            Asset = asset;
        }
    }
}
