/*
 * Immutable message pairing a Vector3 position with a CharacterPrototype; the position is copied
 * by value, the prototype kept by reference.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct SetPositionCharacterMessage : IMessage
    {
        public readonly Vector3 Position;
        public readonly CharacterPrototype CharacterPrototype;
        
        public SetPositionCharacterMessage(Vector3 position, CharacterPrototype characterPrototype)
        {
            Position = position;
            CharacterPrototype = characterPrototype;
        }
    }
}
