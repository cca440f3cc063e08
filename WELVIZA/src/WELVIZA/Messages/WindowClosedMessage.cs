/*
 * Immutable message holding the BaseWindow passed in, stored unchanged for subscribers.
 */
using WELVIZA.Windows;

namespace WELVIZA.Messages
{
    public readonly struct WindowClosedMessage : IMessage
    {
        public readonly BaseWindow Window;

        public WindowClosedMessage(BaseWindow window)
        {
            Window = window;
        }
    }
}
