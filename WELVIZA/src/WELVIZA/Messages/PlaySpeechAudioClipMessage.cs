/*
 * Immutable message holding an AudioClip reference, stored exactly as passed to the constructor.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct PlaySpeechAudioClipMessage : IMessage
    {
        public readonly AudioClip AudioClip;

        public PlaySpeechAudioClipMessage(AudioClip audioClip)
        {
            AudioClip = audioClip;
        }
    }
}
