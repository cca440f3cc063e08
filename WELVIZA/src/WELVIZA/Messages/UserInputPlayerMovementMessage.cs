/*
 * Immutable message holding a Vector3 ClickPosition, copied by value from the constructor
 * argument.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
    public readonly struct UserInputPlayerMovementMessage : IMessage
    {
        public readonly Vector3 ClickPosition;

        public UserInputPlayerMovementMessage(Vector3 clickPosition)
        {
            ClickPosition = clickPosition;
        }
    }
}
