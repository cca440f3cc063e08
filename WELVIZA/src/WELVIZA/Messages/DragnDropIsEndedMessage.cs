/*
 * Immutable message holding the fragment GameObject passed in, published when a drag-and-drop ends
 * for that object.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct DragnDropIsEndedMessage : IMessage
    {
        public readonly GameObject Fragment;

        public DragnDropIsEndedMessage(GameObject fragment)
        {
            Fragment = fragment;
        }
    }
}
