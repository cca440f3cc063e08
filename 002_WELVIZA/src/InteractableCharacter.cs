using System;
using Spine.Unity;
using UnityEngine;
using WELVIZA.Messages;
using SolroLix.Helpers;

/// <summary>
/// Character on a location: clicked like any interactable object, and shown in dialogues as a
/// portrait placed at DialogScene's anchors.
/// </summary>
public class InteractableCharacter : InteractableWorldObjectAsset<CharacterPrototype>
{
    private const string IDLE_ANIMATION = "idle";

    /// <summary> Dialogue portrait; characters without one take no part in dialogues. </summary>
    public SkeletonGraphic _characterUi;
    [SerializeField] private SkeletonAnimation _locationSkeleton;

    public PortraitPositions currentPosition;

    private IDisposable[] _disposables;

    protected override void Awake()
    {
        base.Awake();
        // The mark shows while the character is glowed as the one to talk to.
        exclamationMarkGameObject = Instantiate(SingletonMonoBehaviour<GameAssetsManager>.Instance.ExclamationMark, transform);
        exclamationMarkGameObject.SetActive(false);
        _disposables = new IDisposable[]
        {
            MessageUtility.Subscribe<ShowPortraitCharacterMessage>(OnMessage),
            MessageUtility.Subscribe<MoveSpineCharacterMessage>(OnMessage),
            MessageUtility.Subscribe<SetActiveCharacterMessage>(OnMessage),
            MessageUtility.Subscribe<SetPositionCharacterMessage>(OnMessage)
        };
    }

    private void OnDestroy()
    {
        _disposables?.Dispose();
        _disposables = null;
    }

    public void ShowPortrait(PortraitSettings settings)
    {
        if (_characterUi == null)
            return;

        currentPosition = settings.position;
        Transform anchor = GetAnchor(settings.position);
        _characterUi.gameObject.SetActive(anchor != null);
        if (anchor == null)
            return;

        _characterUi.transform.SetParent(anchor, false);
        _characterUi.AnimationState.SetAnimation(0, settings.animationName, true);
        // A talking animation lasts as long as the voice-over, then the character idles.
        if (settings.isTalking && settings.animationLength > 0)
            _characterUi.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, settings.animationLength);
    }

    public void ShowTalkingPortrait(bool isTalking)
    {
        if (!isTalking && _characterUi != null)
            _characterUi.AnimationState.SetAnimation(0, IDLE_ANIMATION, true);
    }

    private static Transform GetAnchor(PortraitPositions position)
    {
        DialogScene scene = SingletonMonoBehaviour<DialogScene>.Instance;
        switch (position)
        {
            case PortraitPositions.Left: return scene.left;
            case PortraitPositions.SmallLeft: return scene.smallLeft;
            case PortraitPositions.Right: return scene.right;
            case PortraitPositions.SmallRight: return scene.smallRight;
            case PortraitPositions.LeftBack: return scene.leftBack;
            case PortraitPositions.RightBack: return scene.rightBack;
            case PortraitPositions.OffscreenLeft: return scene.offscreenLeft;
            case PortraitPositions.OffscreenRight: return scene.offscreenRight;
            default: return null;
        }
    }

    private void OnMessage(ShowPortraitCharacterMessage message)
    {
        if (message.PortraitSettings.characterId == Id)
            ShowPortrait(message.PortraitSettings);
    }

    /// <summary>
    /// Plays the animation on the location model; a negative point other than -999 (animation
    /// only) hides the character. FinalAction runs when the animation ends.
    /// </summary>
    private void OnMessage(MoveSpineCharacterMessage message)
    {
        if (message.CharacterID != Id)
            return;

        if (message.MovePointID < 0 && message.MovePointID != -999)
        {
            gameObject.SetActive(false);
            message.FinalAction?.Invoke();
            return;
        }

        _locationSkeleton.AnimationState.SetAnimation(0, message.AnimationName, false);
        _locationSkeleton.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
        float duration = _locationSkeleton.Skeleton.Data.FindAnimation(message.AnimationName).Duration;
        StartCoroutine(Invoke(message.FinalAction, duration));
    }

    private System.Collections.IEnumerator Invoke(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    private void OnMessage(SetActiveCharacterMessage message)
    {
        if (message.CharacterPrototype == AssetModel)
            gameObject.SetActive(message.IsActive);
    }

    private void OnMessage(SetPositionCharacterMessage message)
    {
        if (message.CharacterPrototype == AssetModel)
            transform.position = message.Position;
    }
}
