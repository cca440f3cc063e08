/*
 * Immutable message carrying a single boolean Status, stored as given.
 */
namespace WELVIZA.Messages
{
    public readonly struct SetStatusInitialGameObjectsMessage : IMessage
    {
        public readonly bool Status;

        public SetStatusInitialGameObjectsMessage(bool status)
        {
            Status = status;
        }
    }
}
