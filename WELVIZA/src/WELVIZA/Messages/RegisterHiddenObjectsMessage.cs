/*
 * Immutable message holding the HiddenObjectsTask passed in, stored unchanged.
 */
namespace WELVIZA.Messages
{
    public readonly struct RegisterHiddenObjectsMessage : IMessage
    {
        public readonly HiddenObjectsTask Task;

        public RegisterHiddenObjectsMessage(HiddenObjectsTask task)
        {
            Task = task;
        }
    }
}
