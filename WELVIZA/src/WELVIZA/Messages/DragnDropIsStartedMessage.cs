/*
 * Immutable message holding the fragment GameObject passed in, published when a drag-and-drop
 * starts for that object.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct DragnDropIsStartedMessage : IMessage
    {
        public readonly GameObject Fragment;

        public DragnDropIsStartedMessage(GameObject fragment)
        {
            Fragment = fragment;
        }
    }
}
