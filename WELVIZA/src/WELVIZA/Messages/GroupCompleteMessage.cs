/*
 * Immutable message holding the QuestGroup passed in, stored unchanged for subscribers to read.
 */
using WELVIZA.QuestSystem;

namespace WELVIZA.Messages
{
    public readonly struct GroupCompleteMessage : IMessage
    {
        public readonly QuestGroup QuestGroup;

        public GroupCompleteMessage(QuestGroup questGroup)
        {
            QuestGroup = questGroup;
        }
    }
}
