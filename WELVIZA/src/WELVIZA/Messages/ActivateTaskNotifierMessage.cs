/*
 * Immutable message holding the ITask given to its constructor, ready to publish through the
 * message broker.
 */
using WELVIZA.QuestSystem;

namespace WELVIZA.Messages
{
    public readonly struct ActivateTaskNotifierMessage : IMessage
    {
        public readonly ITask Task;

        public ActivateTaskNotifierMessage(ITask task)
        {
            Task = task;
        }
    }
}
