/*
 * Immutable message holding a MiniGamePrototype reference, stored exactly as passed to the
 * constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct StartMiniGameMessage : IMessage
    {
        public readonly MiniGamePrototype MiniGamePrototype;

        public StartMiniGameMessage(MiniGamePrototype miniGamePrototype)
        {
            MiniGamePrototype = miniGamePrototype;
        }
    }
}
