/*
 * Immutable message holding a MiniGamePrototype reference, stored exactly as passed to the
 * constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct MiniGamePrototypeMessage : IMessage
    {
        public readonly MiniGamePrototype MiniGamePrototype;

        public MiniGamePrototypeMessage(MiniGamePrototype miniGamePrototype)
        {
            MiniGamePrototype = miniGamePrototype;
        }
    }
}
