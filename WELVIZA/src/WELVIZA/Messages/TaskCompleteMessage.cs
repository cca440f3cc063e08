/*
 * Immutable message holding the ITask passed in, stored unchanged for subscribers.
 */
using WELVIZA.QuestSystem;

namespace WELVIZA.Messages
{
    public readonly struct TaskCompleteMessage : IMessage
    {
        public readonly ITask Task;

        public TaskCompleteMessage(ITask task)
        {
            Task = task;
        }
    }
}
