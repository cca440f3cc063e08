/*
 * Immutable message with a Vector3 position, a correctness flag and a parent Transform, all stored
 * as given; nothing here requires Parent to be non-null.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct SpawnPuzzleVfxMessage : IMessage
    {
        public readonly Vector3 Position;
        public readonly bool IsCorrect;
        public readonly Transform Parent;

        public SpawnPuzzleVfxMessage(Vector3 position, bool isCorrect, Transform parent)
        {
            Position = position;
            IsCorrect = isCorrect;
            Parent = parent;
        }
    }
}
