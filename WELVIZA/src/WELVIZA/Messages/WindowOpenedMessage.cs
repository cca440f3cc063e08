/*
 * Immutable message holding the BaseWindow passed in, stored unchanged for subscribers.
 */
using WELVIZA.Windows;

namespace WELVIZA.Messages
{
    public readonly struct WindowOpenedMessage : IMessage
    {
        public readonly BaseWindow Window;

        public WindowOpenedMessage(BaseWindow window)
        {
            Window = window;
        }
    }
}
