/*
 * Immutable message naming a character ID, a move point ID and an animation name, plus a
 * FinalAction callback. The constructor stores all four without checks, so nothing here keeps
 * FinalAction or the animation name from being null.
 */
using System;

namespace WELVIZA.Messages
{
    public readonly struct MoveSpineCharacterMessage : IMessage
    {
        public readonly int CharacterID;
        public readonly int MovePointID;
        public readonly string AnimationName;
        public readonly Action FinalAction;

        public MoveSpineCharacterMessage(int characterID, int movePointID, string animationName, Action finalAction)
        {
            CharacterID = characterID;
            MovePointID = movePointID;
            AnimationName = animationName;
            FinalAction = finalAction;
        }
    }
}
