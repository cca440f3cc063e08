/*
 * Plays a dressing sequence on the player. After a one-second delay it looks up the Player
 * singleton, moves itself to the player and disables the Player component. It then times three
 * steps against the Spine animations: equipping the stashed clothes, an admire clip on the player,
 * and completion, which re-enables the player and raises IsComplete. Without a player, the clothes
 * are equipped and completion fires at once. A missing curtain or admire animation is logged, and
 * its step runs without waiting.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Architecture;
using WELVIZA.Extensions;
using WELVIZA.Movement;
using SolroLix.Extensions;
using SolroLix.Helpers;

public class DressingVisualization : BaseMonoBehaviour
{
    [SerializeField]
    private Player _player;
    [SerializeField]
    private SkeletonAnimation _playerSkeletonAnimation;
    [SerializeField]
    private SkeletonAnimation _curtainSkeletonAnimation;
    [SerializeField]
    private CustomizationSO _customizationSo;

    public UnityAction IsComplete;
    public UnityEvent DressUpClipEvent;

    private const string IDLE_ANIMATION = "idle";
    private const string ADMIRE_ANIMATION = "clothes";
    private const string CURTAIN_ANIMATION = "action";
    private const float CRUTCH_DELAY_DURATION = 1f;

    private IEnumerator Start()
    {
        // The first child stays hidden for the one-second delay and is shown again before the
        // player lookup.
        transform.GetChild(0).gameObject.SetActive(false);
        yield return new WaitForSeconds(CRUTCH_DELAY_DURATION);
        transform.GetChild(0).gameObject.SetActive(true);

        if (!FindPlayer())
        {
            Dress();
            Complete();
            yield break;
        }

        DressUpClipEvent?.Invoke();
        SetPosition();
        PrepareAnimation();
    }

    private bool FindPlayer()
    {
        _player = SingletonMonoBehaviour<Player>.Instance;
        // Overwrites any serialized player with the singleton, so the inspector value is not the
        // one used.
        return !_player.IsNullOrDefault();
    }

    private void SetPosition()
    {
        transform.position = _player.transform.position;
    }

    private void PrepareAnimation()
    {
        // The Player component stays disabled for the whole sequence and is re-enabled only in
        // Complete.
        _player.enabled = false;
        _playerSkeletonAnimation = _player.Skeleton_Animation;
        StartCoroutine(ConsecutiveAnimationsCall());
    }

    private void PlayAdmireAnimation()
    {
        Spine.AnimationState animationState = _playerSkeletonAnimation.AnimationState;
        animationState.ClearTracks();
        animationState.SetAnimation(0, ADMIRE_ANIMATION, false);
        // Idle is queued on the same track after the admire clip ends, so the player returns to
        // idle after admiring.
        animationState.AddAnimation(0, IDLE_ANIMATION, true, 0f);
    }

    private void Dress()
    {
        _customizationSo.EquipStashedCloth();
    }

    private void Complete()
    {
        // Complete is also reached from the no-player path in Start, hence the check before
        // re-enabling.
        if (!_player.IsNullOrDefault())
            _player.enabled = true;
        IsComplete?.Invoke();
    }

    private IEnumerator ConsecutiveAnimationsCall()
    {
        var curtainAnimation = _curtainSkeletonAnimation.Skeleton.Data.FindAnimation(CURTAIN_ANIMATION);
        var admireAnimation = _playerSkeletonAnimation.Skeleton.Data.FindAnimation(ADMIRE_ANIMATION);
        if (curtainAnimation.IsNullOrDefault() || admireAnimation.IsNullOrDefault())
        {
            Debug.LogError($"One of animations is missing {CURTAIN_ANIMATION} {ADMIRE_ANIMATION}");
        }
        float duration = 0f;

        if (curtainAnimation.IsNullOrDefault())
        {
            Dress();
        }
        else
        {
            // Dress fires at half the curtain length minus one delay: a 4 s curtain gives 4 / 2 −
            // 1 = 1 s.
            duration = curtainAnimation.Duration / 2 - CRUTCH_DELAY_DURATION;
            yield return CallMethodWithDelay(Dress, duration);
        }

        if (admireAnimation.IsNullOrDefault())
        {
            Complete();
        }
        else
        {
            // The admire clip waits that same duration again, 1 s in the example, or no time at
            // all when the curtain animation is missing and duration stayed 0.
            yield return CallMethodWithDelay(PlayAdmireAnimation, duration);
            // Completion waits the admire length plus two delays: a 3 s clip gives 3 + 1 + 1 = 5
            // s.
            duration = admireAnimation.Duration + CRUTCH_DELAY_DURATION + CRUTCH_DELAY_DURATION;
            yield return CallMethodWithDelay(Complete, duration);
        }

        yield return null;
    }

    private IEnumerator CallMethodWithDelay(Action method, float duration)
    {
        yield return new WaitForSeconds(duration);
        method?.Invoke();
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_curtainSkeletonAnimation.IsNullOrDefault())
        {
            // GetComponentInChildren also searches this GameObject itself.
            _curtainSkeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        }
    }
}
