/*
 * Immutable message holding the IClickable passed in, stored unchanged for subscribers.
 */
namespace WELVIZA.Messages
{
    public readonly struct UserInputClickableItemMessage : IMessage
    {
        public readonly IClickable Clickable;

        public UserInputClickableItemMessage(IClickable clickable)
        {
            Clickable = clickable;
        }
    }
}
