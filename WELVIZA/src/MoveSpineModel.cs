/*
 * Fungus command that publishes MoveSpineCharacterMessage for the character whose prototype Id it
 * holds, carrying a move point, an animation name and a callback. In animation-only mode the point
 * is the fixed value -999 instead of movePointId. With waitForFinish, the flow resumes when the
 * receiver invokes the callback. Otherwise it resumes right after publishing, and without a
 * prototype it resumes at once. While enabled, it also continues on every EndCommandMessage.
 */
using System;
using Fungus;
using Spine.Unity;
using UnityEngine;
using WELVIZA.Messages;

[CommandInfo("Character",
                 "Control Location Character",
                 "Select position of Spine Model on the screen",
                 0)]
[AddComponentMenu("")]
[ExecuteInEditMode]
public class MoveSpineModel : Command
{
    
    [SerializeField]
    private CharacterPrototype characterPrototype;
    [SerializeField]
    private bool selectAnimationOnly;
    [SerializeField]
    private int movePointId;
    [SerializeField]
    private bool waitForFinish;
    [SerializeField]
    private SkeletonDataAsset skeletonDataAsset;
    private Spine.AnimationState _state;
    [SerializeField]
    [SpineAnimation(dataField:"skeletonDataAsset")]
    private string animationName;
    [SerializeField]
    private bool additionalId;

    /// <summary>
    /// Holds the EndCommandMessage subscription; OnDisable disposes and clears it, so a later
    /// OnEnable subscribes afresh instead of stacking handlers.
    /// </summary>
    private IDisposable _disposable;

    #region Methods

    private void OnEnable()
    {
        _disposable = MessageUtility.Subscribe<EndCommandMessage>(OnMessage);
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
        _disposable = null;
    }

    private void OnMessage(EndCommandMessage message)
    {
        Continue();
    }

    public override void OnValidate()
    {
        if (!selectAnimationOnly && characterPrototype != null)
        {
            // Feeds the SpineAnimation dropdown for animationName from the prototype; in
            // animation-only mode a hand-set asset is kept.
            skeletonDataAsset = characterPrototype.LocationSkeletonDataAsset;
        }
    }


    public override void OnEnter()
    {
        // Passed as the message callback; it does nothing unless waitForFinish is set, because
        // otherwise the flow has already continued.
        void FinalAction()
        {
            if (waitForFinish)
            {
                Continue();
            }
        }

        if (characterPrototype != null)
        {
            if (selectAnimationOnly)
            {
                new MoveSpineCharacterMessage(characterPrototype.Id, -999, animationName, FinalAction).Publish();
            }
            else
            {
                new MoveSpineCharacterMessage(characterPrototype.Id, movePointId, animationName, FinalAction).Publish();
            }

            // Without waiting, the flow continues right after publishing.
            if (!waitForFinish)
            {
                Continue();
            }
        }
        else
        {
            Continue();
        }
    }

    public override string GetSummary()
    {
        if (characterPrototype != null)
        {
            if (selectAnimationOnly)
            {
                return $"Only animate {characterPrototype.Title} with animation {animationName}";
            }
            if (movePointId >= 0)
            {
                return $"Move character {characterPrototype.Title} to move point{movePointId} with {animationName}";
            }
            // Reached for a negative movePointId outside animation-only mode.
            return $"disable character";
        }
        return "Пусто";
    }

    #endregion
}
