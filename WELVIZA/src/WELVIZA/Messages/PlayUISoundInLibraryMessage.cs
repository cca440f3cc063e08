/*
 * Immutable message carrying a sound name as a string, stored unchanged.
 */
namespace WELVIZA.Messages
{
    public readonly struct PlayUISoundInLibraryMessage : IMessage
    {
        public readonly string Name;

        public PlayUISoundInLibraryMessage(string name)
        {
            Name = name;
        }
    }
}
