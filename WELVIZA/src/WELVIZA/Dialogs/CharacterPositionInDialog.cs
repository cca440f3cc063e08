/*
 * Moves character portraits offscreen when a dialog ends and shows the player again.
 */
using System.Collections.Generic;
using WELVIZA.Movement;
using WELVIZA.Messages;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Dialogs
{
    public static class CharacterPositionInDialog
    {

        public static void SetNewPositionOfCharacters(IEnumerable<InteractableCharacter> characters)
        {
            foreach (InteractableCharacter character in characters)
            {
                // Positions that no case below matches, including the offscreen ones, stay Null.
                var position = PortraitPositions.Null;
                
                // Left-side positions (Left, SmallLeft, LeftBack) map to OffscreenLeft, and
                // right-side ones to OffscreenRight. For example, a character at SmallRight goes
                // to OffscreenRight.
                switch (character.currentPosition)
                {
                    case PortraitPositions.Left:
                        position = PortraitPositions.OffscreenLeft;
                        break;
                    case PortraitPositions.SmallLeft:
                        position = PortraitPositions.OffscreenLeft;
                        break;
                    case PortraitPositions.Right:
                        position = PortraitPositions.OffscreenRight;
                        break;
                    case PortraitPositions.SmallRight:
                        position = PortraitPositions.OffscreenRight;
                        break;
                    case PortraitPositions.LeftBack:
                        position = PortraitPositions.OffscreenLeft;
                        break;
                    case PortraitPositions.RightBack:
                        position = PortraitPositions.OffscreenRight;
                        break;
                }
                
                // This runs inside the loop, so the player is shown again only if at least one
                // character was passed in.
                if (SingletonMonoBehaviour<Player>.Instance.IsNullOrDefault() == false)
                {
                    SingletonMonoBehaviour<Player>.Instance.HidePlayer(false);
                }

                // Each character gets a non-talking "idle" portrait at its new position. It is
                // applied directly on the character rather than published as a message.
                character.ShowPortrait(new PortraitSettings
                {
                    position = position,
                    animationName = "idle",
                    isTalking = false,
                    animationLength = 0,
                    characterId = character.Id
                });
            }
        }
    }
}
