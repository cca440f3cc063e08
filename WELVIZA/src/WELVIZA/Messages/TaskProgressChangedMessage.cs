/*
 * Immutable message with an integer ID, a float Progress and an integer Amount; the constructor
 * stores them without checking any range.
 */
namespace WELVIZA.Messages
{
    public readonly struct TaskProgressChangedMessage : IMessage
    {
        public readonly int ID;
        public readonly float Progress;
        public readonly int Amount;

        public TaskProgressChangedMessage(int id, float progress, int amount)
        {
            ID = id;
            Progress = progress;
            Amount = amount;
        }
    }
}
