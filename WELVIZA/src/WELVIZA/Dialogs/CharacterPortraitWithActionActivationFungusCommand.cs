/*
 * A portrait command that does nothing on entry and waits for HelperFungusDialog to announce a
 * phrase. The phrase only counts if it arrives while this command is executing. It becomes the
 * spoken text and voice clip, the step is marked as talking, and the parent's portrait and Say
 * logic runs. A coroutine then checks at the end of each frame until execution ends, continues the
 * flow and raises the static OnComplete event.
 */
using System.Collections;
using Fungus;
using UnityEngine;
using UnityEngine.Events;

namespace WELVIZA.Dialogs
{
    [CommandInfo("Character",
        "Control UI Character With Action Activation", 
        "Select position of Spine Model on the screen")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class CharacterPortraitWithActionActivationFungusCommand : CharacterPortraitFungusCommand 
    {
        private readonly YieldInstruction _waitTick = new WaitForEndOfFrame();
        
        public static event UnityAction OnComplete;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            HelperFungusDialog.OnPhraseReady += SetHelperSpeech;
        }
        

        private void OnDisable()
        {
            HelperFungusDialog.OnPhraseReady -= SetHelperSpeech;
        }

        /// <summary>
        /// Left empty so the step blocks until a phrase arrives.
        /// </summary>
        public override void OnEnter()
        {
        }

        private void SetHelperSpeech(string text, AudioClip clip)
        {
            // Only the command the flow has reached takes the phrase.
            if (!IsExecuting)
                return;

            storyText = text;
            voiceOverClip = clip;
            // Must be set before base.OnEnter so the parent takes its talking branch.
            isTalking = true;
            
            base.OnEnter();

            StartCoroutine(CallNext());
        }

        private IEnumerator CallNext()
        {
            while (IsExecuting)
            {
                yield return _waitTick;
            }

            Continue();
            
            OnComplete?.Invoke();
        }
    }
}
