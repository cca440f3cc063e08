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
    /// <summary> The scene's move points are named "move point" and their id, as MoveSpineModel names them. </summary>
    private const string MOVE_POINT_NAME = "move point";

    /// <summary> Dialogue portrait; characters without one take no part in dialogues. </summary>
    public SkeletonGraphic _characterUi;
    [SerializeField] private SkeletonAnimation _locationSkeleton;
    [SerializeField] private float _speed = 3f;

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
            MessageUtility.Subscribe<ChangeCharacterSkinMessage>(OnMessage),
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
    /// Walks the location model to its move point playing the animation, and publishes
    /// EndCommandMessage on arrival; -999 only plays the animation, and FinalAction runs when it
    /// ends; another negative point hides the character.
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

        if (message.MovePointID >= 0)
        {
            Vector3 point = GameObject.Find(MOVE_POINT_NAME + message.MovePointID).transform.position;
            StartCoroutine(Walk(new Vector3(point.x, point.y, transform.position.z), message.AnimationName));
            return;
        }

        _locationSkeleton.AnimationState.SetAnimation(0, message.AnimationName, false);
        _locationSkeleton.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
        float duration = _locationSkeleton.Skeleton.Data.FindAnimation(message.AnimationName).Duration;
        StartCoroutine(Invoke(message.FinalAction, duration));
    }

    private System.Collections.IEnumerator Walk(Vector3 target, string animationName)
    {
        _locationSkeleton.AnimationState.SetAnimation(0, animationName, true);
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, _speed * Time.deltaTime);
            yield return null;
        }

        _locationSkeleton.AnimationState.SetAnimation(0, IDLE_ANIMATION, true);
        new EndCommandMessage().Publish();
    }

    private System.Collections.IEnumerator Invoke(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    /// <summary> The skin is put on the location model and on the portrait. </summary>
    private void OnMessage(ChangeCharacterSkinMessage message)
    {
        if (message.CharacterID != Id)
            return;

        _locationSkeleton.Skeleton.SetSkin(message.SkinName);
        _locationSkeleton.Skeleton.SetSlotsToSetupPose();
        if (_characterUi == null)
            return;

        _characterUi.Skeleton.SetSkin(message.SkinName);
        _characterUi.Skeleton.SetSlotsToSetupPose();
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
