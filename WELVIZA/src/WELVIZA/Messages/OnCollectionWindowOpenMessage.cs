/*
 * Immutable message holding a CollectionPrototype reference, stored exactly as passed to the
 * constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct OnCollectionWindowOpenMessage : IMessage
    {
        public readonly CollectionPrototype CollectionPrototype;

        public OnCollectionWindowOpenMessage(CollectionPrototype collectionPrototype)
        {
            CollectionPrototype = collectionPrototype;
        }
    }
}
