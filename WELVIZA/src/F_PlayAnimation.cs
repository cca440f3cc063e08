/*
 * A Fungus flowchart command that plays a named Spine animation once on a SkeletonGraphic after a
 * set delay, then lets the flowchart continue. OnEnter starts the delay coroutines and records
 * them in _coroutines. SameAnimation then waits on each recorded coroutine in turn, so Continue is
 * called only after they have all ended.
 */
using System.Collections;
using System.Collections.Generic;
using Fungus;
using Spine.Unity;
using UnityEngine;

[CommandInfo("Spine",
    "Play Animation",
    "Play Spine Animation")]
[AddComponentMenu("")]
[ExecuteInEditMode]
public class F_PlayAnimation : Command
{
    [SerializeField]
    SkeletonGraphic _target;

    [SerializeField]
    SkeletonDataAsset _skeletonDataAsset;
    
    [SerializeField,SpineAnimation("",dataField : "_skeletonDataAsset")]
    string _animationName;

    [SerializeField,Min(0)]
    float _delayBeforeAnimation;

    

    private readonly YieldInstruction _wait = new WaitForEndOfFrame();
    private List<Coroutine> _coroutines = new List<Coroutine>();
    
    public override void OnEnter()
    {
        // With no target there is nothing to animate, so the command continues at once rather than
        // stalling the flowchart.
        if (_target == null)
        {
            Continue();
            return;
        }
        
        // The coroutines must be started and stored before SameAnimation runs, because its loop
        // only waits on what the list already holds.
        CoroutineList();

        StartCoroutine(SameAnimation());
    }

    private void CoroutineList()
    {
        AddCoroutine(WaitAnimation());
        AddCoroutine(PlayAnimation());
    }

    void AddCoroutine(IEnumerator routine)
    {
        _coroutines.Add(StartCoroutine(routine));
    }

    private IEnumerator SameAnimation()
    {
        // Yielding a Coroutine suspends until that coroutine finishes, so the loop ends only after
        // the slowest one.
        foreach (var coroutine in _coroutines)
        {
            yield return coroutine;
        }
        yield return null;
        Continue();
    }

    private IEnumerator PlayAnimation()
    {
        if (string.IsNullOrEmpty(_animationName)) 
            yield break;

        yield return WaitAnimation();
    }

    private IEnumerator WaitAnimation()
    {
        yield return new WaitForSeconds( _delayBeforeAnimation );
        if (!string.IsNullOrEmpty(_animationName))
            SetAnimation();
    }

    private void SetAnimation()
    {
        // A time scale of 0 would freeze the skeleton, so the animation would never advance; it is
        // forced to 1.
        if( _target.timeScale == 0 )
            _target.timeScale = 1;

        // Track 0 with loop set to false plays the animation once and replaces whatever track 0
        // was playing.
        _target.AnimationState.SetAnimation( 0, _animationName, false );
    }

    void InitAnimation()
    {
        _target.timeScale = 0;
        if (_target.startingAnimation == _animationName)
            return;
        _target.startingAnimation = _animationName;



    }
    
}
