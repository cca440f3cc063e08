/*
 * A Fungus command that drives one Spine cutscene graphic. It can move and scale the graphic over
 * a set time, play an animation on track 0, type a text with a Writer and play a dialogue clip,
 * all started together from OnEnter. The control type decides whether the animation waits for the
 * move, runs beside it or is left out. Spine events raised during the animation play matching
 * clips from the sound library and can lengthen the wait after it. The block goes on through
 * Continue, called from the animation coroutine, the writer or the end of the voice-over,
 * depending on the settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fungus;
using Spine.Unity;
using WELVIZA.Sounds;
using UnityEngine;
using SolroLix.Extensions;

[CommandInfo("Cutscene",
"Control Cutscene",
"Control Cutscene")]
[AddComponentMenu("")]
[ExecuteInEditMode]
public class CutsceneCommand : Command
{
    /// <summary>
    /// One shared instance is reused for every frame wait in Animate, so no new object is made per
    /// frame.
    /// </summary>
    private readonly YieldInstruction _wait = new WaitForEndOfFrame();
    [SerializeField] private CutsceneManager _cutsceneManager;

    /// <summary>
    /// Used both as the move and scale time and as the delay before the text starts writing.
    /// </summary>
    [SerializeField, Min(0f)] private float _moveDuration = 2f;

    [Tooltip("Speed of writing the text default = 60")]
    [SerializeField] private float _writeSpeed = 60f;

    [SerializeField] private SkeletonGraphic _targetCutscene;
    [SerializeField] private SkeletonDataAsset _skeletonDataAsset;

    [SerializeField, Min(0f)] private float _animationDuration;

    /// <summary>
    /// Added after _animationDuration. CatchEvents can raise it at runtime, and the raised value
    /// stays on this command for later runs.
    /// </summary>
    [SerializeField, Min(0f)] private float _delayAfterBeforeAnimation;
    [SerializeField, SpineAnimation(dataField: nameof(_skeletonDataAsset))] private string _animationName;
    [SerializeField] private bool _loopAnimation;
    
    /// <summary>
    /// Only shown in the summary text; the movement does not use it.
    /// </summary>
    [SerializeField] private int _toTransform;
    [SerializeField] private Vector3 _targetTransform;
    [SerializeField] private Vector3 _targetScale;

    [SerializeField] private CutsceneSoundLibrary _soundLibrary;
    

    [SerializeField] private ControlType _controlType;
    [SerializeField] private bool _showTextConfiguration;
    [Tooltip("Text object to set text on.")]
    [SerializeField] GameObject _textObject;
    [Tooltip("Clear existing text before writing new text")]
    [SerializeField] bool _clearText = false;
    [Tooltip("Wait until VO finishes before executing the next command")]
    [SerializeField] protected bool _waitUntilVOIsFinished = false;
    [Tooltip("String value to assign to the text object")]
    [SerializeField] StringDataMulti _text;
    [Tooltip("The audioclip that will play with text")]
    [SerializeField] AudioClip _dialogueAudioClip;

    IAudioController audioController;

    public enum ControlType
    {
        TransformAndPlayAnimation,
        PlayAnimation,
        PlayAnimationWhileTransform,
        Transform
    }

    /// <summary>
    /// Without a target the command continues at once. When waiting for the voice-over, Continue is
    /// left to the audio end callback; otherwise, with a text, to the end of its writing.
    /// </summary>
    public override void OnEnter()
    {
        if (_targetCutscene == null)
        {
            Continue();
            return;
        }

        // The TopSound controller both plays the dialogue clip and raises the end event.
        audioController = ISoundManager.Instance.GetController(SoundType.TopSound);
        
        if (_waitUntilVOIsFinished)
        {
            // Subscribed before the clip starts, so the end of that clip reaches the callback.
            audioController.onEnded += CallContinueOnAudioEnd;
        }
        
        StartCoroutine(SameAnimation());

        if (_textObject != null)
        {
            StartCoroutine(StartWriter());
        }

        if (_dialogueAudioClip != null)
        {
            StartAudio(_dialogueAudioClip);
        }
    }

    private void OnDisable()
    {
        // Removes the end callback so that audio ending after this command is disabled does not
        // continue it.
        if (audioController != null)
        {
            audioController.onEnded -= CallContinueOnAudioEnd;
        }
    }

    public override string GetSummary()
    {
        // Shows a fixed label when no target is set, and otherwise the name built by CommandName.
        if (_targetCutscene == null)
            return "Нет катсцены";
        return CommandName();
    }
    
    private IEnumerator StartWriter()
    {
        Flowchart flowchart = GetFlowchart();
        
        Writer writer = _textObject.AddComponentOnce<Writer>();

        //substitute variables 
        string newText = flowchart.SubstituteVariables("{s=" + _writeSpeed + "}" + _text.Value);

        // Writing begins after _moveDuration, the same time the move and scale take, whatever the
        // control type.
        yield return new WaitForSeconds(_moveDuration);
        
        // Without the voice-over wait, the command continues once the text is written.
        StartCoroutine(writer.Write(newText, _clearText, false, false, false, null, () =>
        {
            if (!_waitUntilVOIsFinished)
                Continue();
        }));
    }

    private void StartAudio(AudioClip audioClip)
    {
        audioController.Set(audioClip);
        audioController.Play();
    }

    private void CallContinueOnAudioEnd(SolroLix.Sounds.IAudioController obj)
    {
        // Unsubscribes first, so a single subscription continues the block only once.
        audioController.onEnded -= CallContinueOnAudioEnd;
        Continue();
    }

    private string CommandName()
    {
        // Requires _skeletonDataAsset to be set, since its name starts the summary.
        string name = _skeletonDataAsset.name;

        switch (_controlType)
        {
            case ControlType.PlayAnimation:
                name += "|" + _animationName;
                break;
            case ControlType.TransformAndPlayAnimation:
            case ControlType.PlayAnimationWhileTransform:
                name += "|" + _animationName;
                name += "|" + "двигаем на позицию " + _toTransform;
                break;
            case ControlType.Transform:
                name += "|" + "двигаем на позицию " + _toTransform;
                break;
        }

        return name;
    }
    
    private IEnumerator SameAnimation()
    {
        // Holds every started coroutine so the command can wait for all of them before going on.
        List<Coroutine> coroutines = new List<Coroutine>();

        switch (_controlType)
        {
            case ControlType.TransformAndPlayAnimation:
            case ControlType.PlayAnimationWhileTransform:
            case ControlType.Transform:
                // Scale and move start together and run in parallel.
                coroutines.Add(StartCoroutine(Scale()));
                coroutines.Add(StartCoroutine(Move()));
                break;
        }

        switch (_controlType)
        {
            case ControlType.TransformAndPlayAnimation:
            case ControlType.PlayAnimation:
                // TransformAndPlayAnimation waits for both before the animation. For PlayAnimation
                // the list is empty, so the animation starts at once.
                foreach (Coroutine coroutine in coroutines)
                {
                    yield return coroutine;
                }
                coroutines.Add(StartCoroutine(PlayAnimation()));
                break;
            case ControlType.PlayAnimationWhileTransform:
                // Here the animation runs alongside the move and scale.
                coroutines.Add(StartCoroutine(PlayAnimation()));
                break;
        }
        
        foreach (Coroutine coroutine in coroutines)
        {
            yield return coroutine;
        }
        
        // One frame passes before Continue.
        yield return null;
        
        // With a text, the writer calls Continue instead; with the voice-over wait, the audio end
        // does.
        if (_textObject == null)
        {
            if (_waitUntilVOIsFinished == true) 
                yield break;
            Continue();
        }
    }

    private IEnumerator Move()
    {
        var cutsceneTransform = _targetCutscene.transform;

        // Vector3 == compares approximately, so a nearly equal position skips the move entirely.
        if (_targetTransform == cutsceneTransform.localPosition)
        {
            yield break;
        }

        var startPosition = cutsceneTransform.localPosition;
        
        yield return Animate(_moveDuration, lerp =>
        {
            // The start is captured once, so the lerp runs from where the graphic was when the
            // move began.
            cutsceneTransform.localPosition = Vector3.Lerp(startPosition, _targetTransform, lerp);
        });
    }

    private IEnumerator Scale()
    {
        var cutsceneTransform = _targetCutscene.transform;

        if (_targetScale == cutsceneTransform.localScale)
        {
            yield break;
        }

        var startScale = cutsceneTransform.localScale;

        yield return Animate(_moveDuration, lerp =>
        {
            cutsceneTransform.localScale = Vector3.Lerp(startScale, _targetScale, lerp);
        });
    }

    private IEnumerator Animate(float duration, Action<float> lerpCallback)
    {
        // Uses real time since startup, so the move ignores Time.timeScale. A zero duration skips
        // the loop, so nothing is set and there is no division by zero.
        var end = Time.realtimeSinceStartup + duration;
        while (Time.realtimeSinceStartup < end)
        {
            // Fraction of time elapsed: with a duration of 2 and 0.5 s gone, lerp is 0.25.
            var lerp = (Time.realtimeSinceStartup - (end - duration)) / duration;
            lerpCallback?.Invoke(lerp);
            yield return _wait;
        }
    }

    private IEnumerator PlayAnimation()
    {
        if (!string.IsNullOrEmpty(_animationName))
        {
            yield return WaitAnimation(_loopAnimation);
        }
    }

    private IEnumerator WaitAnimation(bool loop)
    {
        Spine.TrackEntry trackEntry = null;

        try
        {
            // Errors from SetAnimation, such as a name missing from the skeleton data, are logged,
            // and the wait below is skipped.
            trackEntry = _targetCutscene.AnimationState.SetAnimation(0, _animationName, loop);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        
        if (trackEntry.IsNullOrDefault())
            yield break;
        
        trackEntry.Event += CatchEvents;
        // The second WaitForSeconds is built only after the first one ends, so a delay raised by
        // CatchEvents during the animation time still applies.
        yield return new WaitForSeconds(_animationDuration);        
        yield return new WaitForSeconds(_delayAfterBeforeAnimation);
        trackEntry.Event -= CatchEvents;
    }

    private void CatchEvents(Spine.TrackEntry trackentry, Spine.Event e)
    {
        // Events without a name are ignored.
        string eventName = e?.Data.Name;
        
        if (string.IsNullOrEmpty(eventName))
            return;

        // With no sound library set, the clip is null and nothing plays.
        AudioClip audioClip = _soundLibrary?.GetAudioClip(eventName); 

        if (audioClip.IsNullOrDefault())
            return;

        ISoundManager.Instance.PlayOneShot(audioClip, SoundType.TopSound);

        // Example: a 5 s clip, _animationDuration 3 s and TrackTime 1 s give diff 1. The delay is
        // only ever raised, never lowered.
        float diff = audioClip.length - _animationDuration - trackentry.TrackTime;

        if (diff > 0f && _delayAfterBeforeAnimation < diff)
            _delayAfterBeforeAnimation = diff;
    }
    
}
