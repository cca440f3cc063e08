/*
 * Immutable message holding an AudioClip reference, stored exactly as passed in.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct PlayUISoundMessage : IMessage
    {
        public readonly AudioClip AudioClip;

        public PlayUISoundMessage(AudioClip audioClip)
        {
            AudioClip = audioClip;
        }
    }
}
