/*
 * Immutable message carrying a single boolean Status, stored as given.
 */
namespace WELVIZA.Messages
{
    public readonly struct SwitchSceneObjectVisibleMessage : IMessage
    {
        public readonly bool Status;

        public SwitchSceneObjectVisibleMessage(bool status)
        {
            Status = status;
        }
    }
}
