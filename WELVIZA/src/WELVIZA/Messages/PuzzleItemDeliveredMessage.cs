/*
 * Immutable message holding the target GameObject passed in, stored unchanged for subscribers.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct PuzzleItemDeliveredMessage : IMessage
    {
        public readonly GameObject Target;

        public PuzzleItemDeliveredMessage(GameObject target)
        {
            Target = target;
        }
    }
}
