/*
 * Immutable message carrying a single boolean Value, stored as given.
 */
namespace WELVIZA.Messages
{
    public readonly struct SamplePuzzleActiveMessage : IMessage
    {
        public readonly bool Value;

        public SamplePuzzleActiveMessage(bool value)
        {
            Value = value;
        }
    }
}
