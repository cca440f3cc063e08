/*
 * Immutable message holding a MasterGameMiniGamePrototype, so subscribers to this message type
 * receive that prototype reference unchanged.
 */
namespace WELVIZA.Messages
{
    public readonly struct EndMasterGameMiniGameMessage : IMessage
    {
        public readonly MasterGameMiniGamePrototype MiniGamePrototype;

        public EndMasterGameMiniGameMessage(MasterGameMiniGamePrototype miniGamePrototype)
        {
            MiniGamePrototype = miniGamePrototype;
        }
    }
}
