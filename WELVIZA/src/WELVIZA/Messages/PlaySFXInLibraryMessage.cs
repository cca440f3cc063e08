/*
 * Immutable message carrying a sound name as a string, stored unchanged.
 */
namespace WELVIZA.Messages
{
    public readonly struct PlaySFXInLibraryMessage : IMessage
    {
        public readonly string Name;

        public PlaySFXInLibraryMessage(string name)
        {
            Name = name;
        }
    }
}
