/*
 * Animator state behaviour that plays a Spine animation on a track when the state is entered. For
 * a non-looping clip, it raises a trigger once the clip's computed length has passed, so a
 * transition can leave the state. Init resolves the skeleton component once, PlayAnimation sets up
 * the track entry and exit time, and OnStateUpdate counts elapsed time against that exit time.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace WELVIZA.SpineAnimationNamespace {
    public class SpineAnimation : StateMachineBehaviour {
        public string skeletonPath;
        public string animationClip;
        public int track;

        public bool loop;

        [Tooltip(
            "Name of trigger that would be raised by state when spine animation ends (if not looped). Use it to exit from state")]
        public string endTrigger = "SpineEnd";

        public string loopDelayParam;
        public float timeScale = 1;
        public float playDelay;
        private IAnimationStateComponent _animation;
        private TrackEntry _trackEntry;
        /// <summary>
        /// Seconds after state entry at which endTrigger is raised; compared against _time.
        /// </summary>
        private float _exitTime;
        private float _time;
        private bool _initialized;
        /// <summary>
        /// Copied from a SkeletonGraphic so the exit timer runs on the same clock as the graphic.
        /// </summary>
        private bool _useUnscaledTime;

        /// <summary>
        /// Prefers the child at skeletonPath under the animator. If the path is empty or not found,
        /// it takes the first IAnimationStateComponent on the animator or its children. A
        /// SkeletonGraphic is also initialized here, and its unscaledTime flag is copied.
        /// </summary>
        private void Init(Animator animator) {
            if (!string.IsNullOrEmpty(skeletonPath)) {
                var child = animator.transform.Find(skeletonPath);
                if (child == null) {
                    Debug.LogWarning("Target object doesn't found! Path: " + skeletonPath);
                } else {
                    _animation = child.GetComponent<IAnimationStateComponent>();
                }
            }

            if (_animation == null) {
                _animation = animator.GetComponentInChildren<IAnimationStateComponent>();
            }

            var graphic = _animation as SkeletonGraphic;
            if (graphic != null) {
                graphic.Initialize(false);
                _useUnscaledTime = graphic.unscaledTime;
            }

            _initialized = true;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            PlayAnimation(animator);
        }

        private void PlayAnimation(Animator animator) {
            try {
                if (!_initialized) Init(animator);

                // Clears a trigger left set from an earlier pass, so the state is not left right
                // after entry.
                if (!loop && !string.IsNullOrEmpty(endTrigger)) animator.ResetTrigger(endTrigger);

                if (string.IsNullOrEmpty(animationClip)) {
                    // No clip means fading the track to empty over 0.2 seconds; _time and
                    // _exitTime keep their previous values in this case.
                    _trackEntry = _animation.AnimationState.SetEmptyAnimation(track, 0.2f);
                } else {
                    _time = 0;
                    _trackEntry = _animation.AnimationState.GetCurrent(track);
                    // On an idle track the clip is queued after an instant empty entry, so
                    // playDelay becomes the AddAnimation delay. On a busy track the clip replaces
                    // the current one and Delay is set directly.
                    if (_trackEntry == null) {
                        _animation.AnimationState.SetEmptyAnimation(track, 0);
                        _trackEntry = _animation.AnimationState.AddAnimation(track, animationClip, loop, playDelay);
                    } else {
                        _trackEntry = _animation.AnimationState.SetAnimation(track, animationClip, loop);

                        _trackEntry.Delay = playDelay;
                    }

                    _trackEntry.TimeScale = timeScale;
                    // Example: a 2 s clip with playDelay 0.5 and timeScale 2 gives (2 + 0.5) / 2 =
                    // 1.25 s.
                    _exitTime = (_trackEntry.Animation.Duration + playDelay) / timeScale;
                }

                if (!string.IsNullOrEmpty(loopDelayParam))
                    _trackEntry.AnimationEnd += animator.GetFloat(loopDelayParam);
            }
            catch (Exception e) {
                Debug.LogWarning(e);
                _time = 0;
                // After a failure, a non-looping state still gets its end trigger one second
                // later.
                if (!loop) _exitTime = 1f;
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            // Looping states never raise the end trigger; other transitions must leave them.
            if (loop) return;
            _time += _useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (_time >= _exitTime && !string.IsNullOrEmpty(endTrigger))
                animator.SetTrigger(endTrigger);
        }
    }
}
