/*
 * An enemy that takes a set number of hits from thrown items. Each hit raises _hp, pauses a
 * running drag-and-throw timer and marks it for resuming, and stops the movement coroutine if the
 * enemy has not arrived. The item is then either stuck onto the enemy or destroyed. At
 * _needHitAmount hits the enemy sends a callback message, turns off its collider and destroys its
 * health bar. Its animation overrides do nothing.
 */
using System.Collections;
using UnityEngine;
using WELVIZA.Messages;
using SolroLix.Extensions;

public class TrajectoryEnemyController : FallinObjectTrigger
{
    [SerializeField]
    private int _needHitAmount = 3;

    [SerializeField] 
    private bool _needStick = true; 

    [SerializeField]
    private Transform _firstStickPoint;

    [SerializeField]
    private Vector2 _throwableItemsOffset = new Vector2(0f, 0.4f);

    [SerializeField]
    private float _maxAngleOfStuckItem = 10.0f;

    [SerializeField]
    private Vector3[] _scalesOfStuckItem = new[] { new Vector3(0.9f, 0.9f, 0.9f), new Vector3(-0.9f, 0.9f, 0.9f)};

    public override void GetHurt(Collider other)
    {
        // _hp counts hits taken upward, not health left; with the default of 3, the third hit
        // finishes the enemy.
        _hp++;
        onHit?.Invoke();
        if (!_dragAndThrowManager.Timer.IsNullOrDefault() && _dragAndThrowManager.Timer.IsTimerRunning)
        {
            _dragAndThrowManager.Timer.Stop();
            _isResumeTimer = true;
        }

        InteractableDestroyItem(other);

        if (_hp >= _needHitAmount)
        {
            new CharacterCallbackMessage(this).Publish();
            GetComponent<Collider>().enabled = false;
            onDie?.Invoke();
            Destroy(_healthBar.gameObject);
        }
    }

    protected override void InteractableDestroyItem(Collider item)
    {
        if (!_movementRoutine.IsNullOrDefault() && !_reachedDestination)
        {
            StopCoroutine(_movementRoutine);
        }
        InstanceExplosion(item);
        default(ThrowableObjectHitMessage).Publish();
        if (_needStick)
        {
            // Removing the Rigidbody keeps physics from moving the item once it is parented to the
            // enemy.
            var rb = item.GetComponent<Rigidbody>();
            if (!rb.IsNullOrDefault())
            {
                Destroy(rb);
            }
            item.transform.SetParent(transform);
            if (!_firstStickPoint.IsNullOrDefault())
            {
                // Stacks stuck items upward from the first stick point: with the default offset
                // (0, 0.4), the third hit lands 0.8 above it. The Vector2 cast drops z, so the
                // item ends at z 0.
                item.transform.position = (Vector2)_firstStickPoint.position + _throwableItemsOffset * (_hp - 1);
            }
            item.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-_maxAngleOfStuckItem, _maxAngleOfStuckItem));
            if (_scalesOfStuckItem.Length > 0)
            {
                // Integer Random.Range excludes the upper bound, so every index can be picked; the
                // default scales include one mirrored on x.
                item.transform.localScale = _scalesOfStuckItem[Random.Range(0, _scalesOfStuckItem.Length)];
            }
            
            return;
        }

        Destroy(item.gameObject);
    }

    protected override void SetDefaultAnimation()
    {

    }

    protected override IEnumerator PlayAnimation(string animationName)
    {
        yield return null;
    }
    protected override IEnumerator PlayAnimation(string animationName, bool resumeTimer)
    {
        yield return null;
    }
}
