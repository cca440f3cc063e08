/*
 * Immutable message holding the DeskIcon given to its constructor, so subscribers receive that
 * icon reference.
 */
using WELVIZA.Windows.StudentSeating;

namespace WELVIZA.Messages
{
    public readonly struct DeskIconClickMessage : IMessage
    {
        public readonly DeskIcon DeskIcon;

        public DeskIconClickMessage(DeskIcon deskIcon)
        {
            DeskIcon = deskIcon;
        }
    }
}
