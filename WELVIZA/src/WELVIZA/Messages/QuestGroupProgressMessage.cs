/*
 * Immutable message holding a ProgressBar reference, stored exactly as passed to the constructor.
 */
using WELVIZA.UiElements;

namespace WELVIZA.Messages
{
    public readonly struct QuestGroupProgressMessage : IMessage
    {
        public readonly ProgressBar ProgressBar;

        public QuestGroupProgressMessage(ProgressBar progressBar)
        {
            ProgressBar = progressBar;
        }
    }
}
