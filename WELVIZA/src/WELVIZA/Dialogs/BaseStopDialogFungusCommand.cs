/*
 * Closes a dialog. It can send every interactable character's portrait offscreen, then publishes a
 * message that turns camera following back on. It then destroys the dialog object after a short
 * delay and continues the Fungus flow.
 */
using UnityEngine;
using Fungus;
using WELVIZA.Messages;

namespace WELVIZA.Dialogs
{
    public class BaseStopDialogFungusCommand : Command
    {
        [SerializeField] 
        private bool hideCharacters = true;

        [SerializeField] 
        private GameObject DialogPrefab;
        

        public override void OnEnter()
        {
            if (hideCharacters)
                CharacterPositionInDialog.SetNewPositionOfCharacters(FindObjectsOfType<InteractableCharacter>());
            
            new ChangeCameraFollowingMessage(true).Publish();
            
            // The object is destroyed 0.1 seconds later, while Continue runs at once.
            Destroy(DialogPrefab, 0.1f);
            Continue();
        }
    }
}
