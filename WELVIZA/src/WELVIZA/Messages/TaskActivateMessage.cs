/*
 * Immutable message holding the ITask passed in, stored unchanged for subscribers.
 */
using WELVIZA.QuestSystem;

namespace WELVIZA.Messages
{
    public readonly struct TaskActivateMessage : IMessage
    {
        public readonly ITask Task;

        public TaskActivateMessage(ITask task)
        {
            Task = task;
        }
    }
}
