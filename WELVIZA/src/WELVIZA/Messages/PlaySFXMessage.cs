/*
 * Immutable message holding an AudioClip reference, stored exactly as passed in.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct PlaySFXMessage : IMessage
    {
        public readonly AudioClip AudioClip;

        public PlaySFXMessage(AudioClip audioClip)
        {
            AudioClip = audioClip;
        }
    }
}
