/*
 * Immutable message holding an IAudioController rather than a clip, so receivers get that
 * controller reference as given.
 */
using WELVIZA.Sounds;

namespace WELVIZA.Messages
{
    public readonly struct PlaySpeechAudioSourceMessage : IMessage
    {
        public readonly IAudioController AudioController;

        public PlaySpeechAudioSourceMessage(IAudioController audioController)
        {
            AudioController = audioController;
        }
    }
}
