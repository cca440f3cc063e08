/*
 * Immutable message holding the MakeWordItem passed in, stored unchanged for subscribers.
 */
namespace WELVIZA.Messages
{
    public readonly struct FoundCorrectWordMessage : IMessage
    {
        public readonly MakeWordItem WordItem;
        public FoundCorrectWordMessage(MakeWordItem wordItem)
        {
            WordItem = wordItem;
        }
    }
}
