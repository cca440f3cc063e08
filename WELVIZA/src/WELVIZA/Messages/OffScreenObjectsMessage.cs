/*
 * Immutable message pairing a Renderer with a boolean Value, both stored exactly as passed in.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct OffScreenObjectsMessage : IMessage
    {
        public readonly Renderer Renderer;
        public readonly bool Value;

        public OffScreenObjectsMessage(Renderer renderer, bool value)
        {
            Renderer = renderer;
            Value = value;
        }
    }
}
