/*
 * Immutable message holding an IInteractableWorldObjectAsset reference, stored unchanged for
 * subscribers.
 */
namespace WELVIZA.Messages
{
    public readonly struct KillPestMessage : IMessage
    {
        public readonly IInteractableWorldObjectAsset Asset;

        public KillPestMessage(IInteractableWorldObjectAsset asset)
        {
            Asset = asset;
        }
    }
}
