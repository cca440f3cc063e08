/*
 * Immutable message pairing a correctness flag with the MakeWordItem it refers to, both stored as
 * given.
 */
namespace WELVIZA.Messages
{
    public readonly struct FoundCorrectLetterMessage : IMessage
    {
        public readonly bool IsCorrect;
        public readonly MakeWordItem WordItem;

        public FoundCorrectLetterMessage(bool isCorrect, MakeWordItem wordItem)
        {
            IsCorrect = isCorrect;
            WordItem = wordItem;
        }
    }
}
