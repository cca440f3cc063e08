/*
 * Immutable message holding only an integer ID, stored exactly as passed in.
 */
using WELVIZA.Epochs;

namespace WELVIZA.Messages
{
    public readonly struct EpochChangedMessage : IMessage
    {
        public readonly int ID;

        public EpochChangedMessage(int id)
        {
            ID = id;
        }
    }
}
