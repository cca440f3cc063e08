/*
 * Immutable message holding only an integer ID, stored as given.
 */
namespace WELVIZA.Messages
{
    public readonly struct QuestLineChangedMessage : IMessage
    {
        public readonly int ID;

        public QuestLineChangedMessage(int id)
        {
            ID = id;
        }
    }
}
