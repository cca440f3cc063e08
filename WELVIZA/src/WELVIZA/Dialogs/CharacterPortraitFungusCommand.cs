/*
 * A Fungus Say command that shows a character's Spine portrait in the dialog UI and, on talking
 * steps, speaks a line. On entry it hides the player and can publish a skin change. It takes the
 * talking portrait away from every other character, then publishes a ShowPortraitCharacterMessage
 * with the chosen position, animation and character Id. Talking steps also publish a
 * NewWordMessage for each stored word reference, set the say dialog's name and title position, and
 * hand over to Say. Silent steps continue at once. In the editor, OnValidate turns words picked in
 * the inspector into addressable references and copies the skeleton asset from the prototype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fungus;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using WELVIZA.Encyclopedia;
using WELVIZA.Messages;
using Object = UnityEngine.Object;
using WELVIZA.Architecture;
using WELVIZA.Movement;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Dialogs
{
    [CommandInfo("Character",
        "Control UI Character",
        "Select position of Spine Model on the screen")]
    [AddComponentMenu("")]
    [ExecuteInEditMode]

    public class CharacterPortraitFungusCommand : Say
    {
        private Color32 _color = new Color32(70, 150, 40, 255);
        /// <summary>
        /// Chooses between two branches. The silent branch only shows the portrait and continues.
        /// The talking branch unlocks words and runs Say. The subclass sets this field at runtime.
        /// </summary>
        public bool isTalking;

        [SerializeField] private HighlightColors _highlightColors;

        [SerializeField]
        private string _colorString;
        [SerializeField] private CharacterPrototype characterPrototype;
        [SerializeField] private SkeletonDataAsset skeletonDataAsset;
        /// <summary>
        /// The animation and skin pickers list entries from skeletonDataAsset, which OnValidate
        /// copies from the prototype.
        /// </summary>
        [SpineAnimation(dataField: nameof(skeletonDataAsset))] [SerializeField] private string animationName;
        [SpineSkin(dataField: nameof(skeletonDataAsset))] [SerializeField] private string skinToChange;
        [SerializeField] private bool changeSkin;
        [SerializeField] private PortraitPositions portraitPositions;

        private string _currentPrototype = null;
        private Spine.AnimationState _state;
        private string AnimationName => _state.GetCurrent(0)?.Animation.Name;
        
        protected virtual void OnEnable()
        {
            // Builds a Spine animation state from the prototype's UI skeleton data. With no
            // prototype, _state is null.
            if (characterPrototype != null)
            {
                _state = new Spine.AnimationState(characterPrototype.UISkeletonDataAsset.GetAnimationStateData());
            }
            else _state = null;
        }

        /// <summary>
        /// wordArticleList and wordArticleSo are hidden staging fields. WordListUpdate moves their
        /// contents into _wordArticlesReferences, which is the list OnEnter publishes.
        /// </summary>
        [HideInInspector]
        public List<WordArticleSO> wordArticleList;
        
        [HideInInspector]
        public WordArticleSO wordArticleSo;

        [SerializeField] 
        private List<AssetReferenceT<WordArticleSO>> _wordArticlesReferences;

        public override void OnValidate()
        {
            WordListUpdate();
            ColorSwitch();

            // Without a prototype the chosen animation belongs to no skeleton, so it is cleared.
            // The skeleton asset and the button color keep their old values.
            if (characterPrototype == null)
            {
                animationName = "";
                return;
            }

            // Keeps the inspector pickers pointed at this character's UI skeleton.
            skeletonDataAsset = characterPrototype.UISkeletonDataAsset;
            // The button color is a brighter green (70,200,60) for talking steps and a darker
            // green (70,150,40) for silent ones.
            _color = isTalking ? new Color32(70, 200, 60, 255) : new Color32(70, 150, 40, 255);
        }

        public override void OnEnter()
        {
            // The player stays hidden while portraits are shown. CharacterPositionInDialog shows
            // the player again.
            if (SingletonMonoBehaviour<Player>.Instance.IsNullOrDefault() == false)
            {
                SingletonMonoBehaviour<Player>.Instance.HidePlayer(true);
            }
            
            // With no prototype there is nothing to show or say, so the step continues and the
            // player stays hidden.
            if (characterPrototype == null)
            {
                Continue();
                return;
            }

            if (changeSkin)
            {
                new ChangeCharacterSkinMessage(characterPrototype.Id, skinToChange).Publish();
            }

            var characters = FindObjectsOfType<InteractableCharacter>();

            // Characters without a UI are skipped. Every character whose model differs from this
            // prototype loses its talking portrait, and the current speaker is left unchanged.
            foreach (var item in characters)
            {
                if (item._characterUi == null) continue;

                if (item.AssetModel != characterPrototype)
                    item.ShowTalkingPortrait(false);
            }

            // All three messages carry the same settings except animationLength. It is the voice
            // clip length only on a talking step that has a clip, and 0 otherwise. For example, a
            // 2.5-second clip sends 2.5.
            if (!isTalking)
            {

                new ShowPortraitCharacterMessage(new PortraitSettings
                {
                    position = portraitPositions,
                    animationName = animationName,
                    isTalking = isTalking,
                    animationLength = 0,
                    characterId = characterPrototype.Id
                }).Publish();
            }
            else
            {
                if (voiceOverClip != null)
                {
                    var speechLength = voiceOverClip.length;

                    new ShowPortraitCharacterMessage(new PortraitSettings
                    {
                        position = portraitPositions,
                        animationName = animationName,
                        isTalking = isTalking,
                        animationLength = speechLength,
                        characterId = characterPrototype.Id
                    }).Publish();
                }
                else
                {
                    new ShowPortraitCharacterMessage(new PortraitSettings
                    {
                        position = portraitPositions,
                        animationName = animationName,
                        isTalking = isTalking,
                        animationLength = 0,
                        characterId = characterPrototype.Id
                    }).Publish();
                }
            }

            if (isTalking)
            {
                // Publishes one NewWordMessage per stored reference, which lets the word unlock
                // listener unlock those articles. Silent steps publish none.
                foreach (var wordArticle in _wordArticlesReferences)
                {
                    var wordMessage = new NewWordMessage(wordArticle);
                    wordMessage.Publish();
                }
                
                // Fills the inherited setSayDialog field with the current say dialog, so the title
                // position and name set here go to the dialog Say writes into.
                setSayDialog = SayDialog.GetSayDialog();
                setSayDialog.titlePositionChanger.ChangePosition(portraitPositions);

                setSayDialog.NameText = characterPrototype.Title;
                
                if (characterPrototype != null)
                {
                    setSayDialog.NameText = characterPrototype.Title;
                }

                setSayDialog.RefreshContentFitters();
                // Say takes over from here and moves the flow on itself, so this branch does not
                // call Continue.
                base.OnEnter();
            }
            else
            {
                Continue();
            }
        }

        public override Color GetButtonColor()
        {
            return _color;
        }
        
        /// <summary>
        /// Shown in the Fungus block list, for example "Title|idle|Left|Hello". A fixed placeholder
        /// word is returned when no prototype is set.
        /// </summary>
        public override string GetSummary()
        {
            if (characterPrototype == null)
                return "Пусто";

            return characterPrototype.Title + "|" + animationName + "|" + portraitPositions + "|" + storyText;
        }

        private void ColorSwitch()
        {
            _colorString = _highlightColors.ToString();
        }
        
        /// <summary>
        /// Example: picking article A with Guid g stages A and clears the picker. The loop adds a
        /// reference for g, empties the staging list and saves the asset. Picking A again adds
        /// nothing, because a reference with AssetGUID g already exists.
        /// </summary>
        private void WordListUpdate()
        {
            if (wordArticleSo != null && wordArticleList.Contains(wordArticleSo) == false)
            {
                wordArticleList.Add(wordArticleSo);
                wordArticleSo = null;
            }
            
            // When nothing is staged, the asset is neither changed nor saved.
            if (wordArticleList.Count > 0)
            {
                foreach (WordArticleSO wordArticle in wordArticleList)
                {
                    if (wordArticle == null)
                        continue;

                    var alreadyInList = _wordArticlesReferences
                        .FirstOrDefault(reference => reference.AssetGUID == wordArticle.Guid);

                    if (alreadyInList == null)
                    {
                        _wordArticlesReferences.Add(new AssetReferenceT<WordArticleSO>(wordArticle.Guid));
                    }
                }
                
                wordArticleList.Clear();
                AssetsEditorUtility.DirtyAndSave(this);
            }
        }
    }
}
