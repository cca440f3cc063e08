/*
 * Immutable message holding a FindWordsItem together with a FindsWordInteract; the constructor
 * stores both as given, with no null checks.
 */
namespace WELVIZA.Messages
{
    public readonly struct FindWordsInteractObjectMessage : IMessage
    {
        public readonly FindWordsItem WordsItem;
        public readonly FindsWordInteract WordInteract;

        public FindWordsInteractObjectMessage(FindWordsItem wordsItem, FindsWordInteract wordInteract)
        {
            WordsItem = wordsItem;
            WordInteract = wordInteract;
        }
    }
}
