/*
 * Immutable message pairing an integer ID with an EpochState, both stored exactly as passed to the
 * constructor.
 */
using WELVIZA.Epochs;

namespace WELVIZA.Messages
{
    public readonly struct EpochChangeStateMessage : IMessage
    {
        public readonly int ID;
        public readonly EpochState State;

        public EpochChangeStateMessage(int id, EpochState state)
        {
            ID = id;
            State = state;
        }
    }
}
