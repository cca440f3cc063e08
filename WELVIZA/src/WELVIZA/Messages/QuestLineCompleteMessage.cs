/*
 * Immutable message holding a QuestLinePrototype, with the type taken from the WELVIZA.Epochs
 * namespace, stored as given.
 */
using WELVIZA.Epochs;

namespace WELVIZA.Messages
{
    public readonly struct QuestLineCompleteMessage : IMessage
    {
        public readonly QuestLinePrototype QuestLinePrototype;

        public QuestLineCompleteMessage(QuestLinePrototype questLinePrototype)
        {
            QuestLinePrototype = questLinePrototype;
        }
    }
}
