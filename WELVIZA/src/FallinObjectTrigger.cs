/*
 * Drives one enemy of the throwing mini game. It may walk along the manager's shared move points,
 * and reaching the last one starts the defeat countdown. A thrown item entering its trigger calls
 * back into GetHurt or GetHeal through the item's InteractWithItem component; either way the item
 * is destroyed with an explosion, and a ThrowableObjectHitMessage frees the manager for the next
 * throw. A hit pauses a running countdown and resumes it when the reaction animation ends,
 * stopping movement and restarting it afterwards. At zero hp the enemy publishes
 * CharacterCallbackMessage so the manager drops it, plays its death animation and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine.Unity;
using UnityEngine.UI;
using SolroLix.Extensions;
using WELVIZA.Messages;
using WELVIZA.Architecture;
 
public class FallinObjectTrigger : BaseMonoBehaviour
{
     /// <summary>
     /// Set by the manager to play the hit and death sounds.
     /// </summary>
     public Action onDie;
     public Action onHit;
     
     [SerializeField] protected Slider _healthBar;
     [SerializeField] protected int _hp = 3;
     
     private const float DIE_TIME = 0.4f;
     private const float EXPLOSION_DIE_TIME = 1.5f;
     private const int MAX_HP = 3;
     
    [SerializeField] private ParticleSystem _explosion;
    
    [Space(5)]
    [Header("Movement parametrs")]
    [SerializeField] private float _moveSpeed = 2f;
    [SerializeField] private List<Transform> _movePoints = new List<Transform>();
    [SerializeField] private bool _isMovingCharacter;
    protected bool _reachedDestination;
    private int _currentMovePointIdx;
    protected Coroutine _movementRoutine;
    private Coroutine _animationRoutine;
    /// <summary>
    /// Remembers that a hit paused the countdown, so the next reaction to finish resumes it.
    /// </summary>
    protected bool _isResumeTimer;

    
    [Space(5)]
    [Header("Spine elements")]
    [SerializeField] private SkeletonAnimation SkeletonAnimation;
    [SerializeField] private SkeletonDataAsset SkeletonAsset;
    
    [SerializeField, SpineAnimation(dataField: "SkeletonAsset")]
    private string IdleAnim;
    
    [SerializeField, SpineAnimation(dataField: "SkeletonAsset")]
    private string AngryAnimation;
    
    [SerializeField, SpineAnimation(dataField: "SkeletonAsset")]
    private string DethAnim;
    
    [SerializeField, SpineAnimation(dataField: "SkeletonAsset")]
    private string HappyAnim;
    
    [SerializeField, SpineAnimation(dataField: "SkeletonAsset")]
    private string MovementAnim;

    [SerializeField] protected DragAndThrowMiniGame _dragAndThrowManager;

    public void Init(DragAndThrowMiniGame miniGameManager)
    {
        _dragAndThrowManager = miniGameManager;
        // Uses the manager's list itself, so all enemies follow the same route.
        _movePoints = _dragAndThrowManager.MovePoints;
        _currentMovePointIdx = 0;

        if (_isMovingCharacter)
        {
            _movementRoutine = StartCoroutine(Move());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var item = other.GetComponent<InteractWithItem>();
        // The item decides the outcome (hurt or heal); the bar is refreshed afterwards to show the
        // changed hp.
        item.InteractWithCharacter(gameObject.GetComponent<Collider>());

        _healthBar.value = _hp;
    }

    public virtual void GetHurt(Collider other)
    {
        _hp--;
        onHit?.Invoke();

        // The pause only applies to a countdown that is already running.
        if (!_dragAndThrowManager.Timer.IsNullOrDefault() && _dragAndThrowManager.Timer.IsTimerRunning)
        {
            _dragAndThrowManager.Timer.Stop();
            _isResumeTimer = true;
        }

        InteractableDestroyItem(other);
        BeforeDestroy(AngryAnimation, _isResumeTimer);
    }

    public void GetHeal(Collider other)
    {
        // A heal restores full hp (3) and pauses nothing; it can still resume a pause left by an
        // earlier hit.
        _hp = MAX_HP;
        InteractableDestroyItem(other);
        BeforeDestroy(HappyAnim, _isResumeTimer);
    }


    protected virtual void InteractableDestroyItem(Collider item)
    {
        // Walking stops for the reaction, and PlayAnimation restarts it afterwards; once the
        // destination is reached, Move has already finished.
        if(!_movementRoutine.IsNullOrDefault() && !_reachedDestination)
            StopCoroutine(_movementRoutine);
        
        InstanceExplosion(item);
        MessageExtensions.Publish(new ThrowableObjectHitMessage());
        Destroy(item.gameObject);
    }

    protected void InstanceExplosion(Collider item)
    {
        var explosion = Instantiate(_explosion, item.gameObject.transform.position, Quaternion.identity);
        Destroy(explosion.gameObject, EXPLOSION_DIE_TIME);
    }

    private void BeforeDestroy(string animationName, bool resumeTimer)
    {
        // A new hit cuts the previous reaction short, including its pending resume; _isResumeTimer
        // still carries that resume to the new reaction.
        if (!_animationRoutine.IsNullOrDefault())
        {
            StopCoroutine(_animationRoutine);
        }
        
        if (_hp == 0)
        {
            // The timer a hit paused is resumed at once, since this object is gone before the
            // death animation ends; the manager stops it again if this was the last enemy.
            if (resumeTimer && WasTimerSetAndBiggerThanZero())
            {
                _dragAndThrowManager.Timer.Launch();
                _isResumeTimer = false;
            }

            // Published before the delayed destroy, so the manager can check for completion at
            // once.
            new CharacterCallbackMessage(this).Publish();
            
            _animationRoutine = StartCoroutine(PlayAnimation(DethAnim));
            onDie?.Invoke();
            Destroy(_healthBar.gameObject);
            Destroy(this.gameObject, DIE_TIME);
        }
        else
        {
            _animationRoutine = StartCoroutine(PlayAnimation(animationName, resumeTimer));
        }
    }
    
    protected virtual void SetDefaultAnimation()
    {
        SkeletonAnimation.AnimationName = IdleAnim;
    }

    protected virtual IEnumerator PlayAnimation(string animationName)
    {
        SetDefaultAnimation();
        
        // Если анимация - смерть, то проиграться 1 раза
        if(animationName == DethAnim)
            SkeletonAnimation.loop = false;

        // Узнаем длительность анимации
        var duration = SkeletonAnimation.Skeleton.Data.FindAnimation(animationName).Duration;
        
        SkeletonAnimation.AnimationName = animationName;

        yield return new WaitForSeconds(duration);

        // Возвращение в дефолтную стадию анимации
        if (_isMovingCharacter)
        {
            // A character already at its route's end is within 0.1 of the last point, so Move goes
            // straight back to StandAtDestination.
            _movementRoutine = StartCoroutine(Move());
        }
        else
        {
            SetDefaultAnimation();
        }

        yield return null;
    }
    
    protected virtual IEnumerator PlayAnimation(string animationName, bool resumeTimer)
    {
        SetDefaultAnimation();
        
        // Если анимация - смерть, то проиграться 1 раза
        if(animationName == DethAnim)
            SkeletonAnimation.loop = false;
        
        var timeToStartNewAnimation = SkeletonAnimation.Skeleton.Data.FindAnimation(animationName).Duration;
        SkeletonAnimation.AnimationName = animationName;

        yield return new WaitForSeconds(timeToStartNewAnimation);

        // Возвращение в дефолтную стадию анимации
        if (_isMovingCharacter)
            _movementRoutine = StartCoroutine(Move());
        else
            SetDefaultAnimation();

        // The countdown resumes only if it is part-way through; a timer at 0 or at its full length
        // is left as it is.
        if (resumeTimer && WasTimerSetAndBiggerThanZero())
        {
            _dragAndThrowManager.Timer.Launch();
            _isResumeTimer = false;    
        }

        yield return null;
    }

    private IEnumerator Move()
    {
        SkeletonAnimation.AnimationName = MovementAnim;

        // Moves at _moveSpeed units per second until it is within 0.1 of the current point.
        while (Vector3.Distance(transform.position, _movePoints[_currentMovePointIdx].position) >= 0.1f)
        {
            transform.position = Vector3.MoveTowards(
                transform.position, _movePoints[_currentMovePointIdx].position, Time.deltaTime * _moveSpeed);

            yield return null;
        }

        CheckIdx(_currentMovePointIdx);
    }

    private void CheckIdx(int current)
    {
        // With 3 points, for example, indices 0 and 1 advance to the next point and index 2 ends
        // the route.
        if (current == _movePoints.Count - 1)
        {
            StandAtDestination();
        }
        else
        {
            _currentMovePointIdx++;
            StopCoroutine(_movementRoutine);
            _movementRoutine = StartCoroutine(Move());
        }
        
    }
    
    private void StandAtDestination()
    {
        _reachedDestination = true;
        SkeletonAnimation.AnimationName = HappyAnim;

        // Another enemy has already started the countdown, so it is not restarted.
        if (WasTimerSetAndBiggerThanZero())
            return;
        
        _dragAndThrowManager.Timer.Init(_dragAndThrowManager.TimeUntilDefeat, false);
        _dragAndThrowManager.Timer.Launch();
    }
    
    private bool WasTimerSetAndBiggerThanZero()
    {
        // True only while the remaining time is strictly between 0 and TimeUntilDefeat; with 10, a
        // value of 6.5 gives true, while 10 or 0 gives false.
        if (_dragAndThrowManager.Timer.GetTimeInSecToEnd > 0f && _dragAndThrowManager.Timer.GetTimeInSecToEnd < _dragAndThrowManager.TimeUntilDefeat)
        {
            return true;
        }

        return false;
    }
}
