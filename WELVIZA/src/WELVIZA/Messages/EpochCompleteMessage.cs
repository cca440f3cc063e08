/*
 * Immutable message holding a QuestSystem.EpochPrototype reference, stored exactly as passed to
 * the constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct EpochCompleteMessage : IMessage
    {
        public readonly QuestSystem.EpochPrototype EpochPrototype;

        public EpochCompleteMessage(QuestSystem.EpochPrototype epochPrototype)
        {
            EpochPrototype = epochPrototype;
        }
    }
}
