/*
 * Fades an audio controller's temporary volume between two values over a fixed real-time duration,
 * running each fade as a coroutine on a host MonoBehaviour. The plain mute and unmute calls start
 * independent fades. The WSave variants keep one fade per controller Id and stop the running one
 * before starting the next. TweakVolume steps the value each frame, setting the new temporary
 * volume and resetting the previous one, then leaves the end value set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SolroLix.Sounds.Animations
{
    public class SoundVolumeAnimator
    {
        private readonly YieldInstruction _waitEndFrame;
        private readonly float _animationSoundDuration;
        private readonly MonoBehaviour _holder;
        private readonly bool _useDebug;

        /// <summary>
        /// Holds the latest fade coroutine per controller Id and is used only by the WSave
        /// variants; entries stay after a fade ends.
        /// </summary>
        private readonly Dictionary<int, Coroutine> _soundAnimations = new Dictionary<int, Coroutine>();

        public SoundVolumeAnimator(MonoBehaviour holder, float animationSoundDuration, bool useDebug = false)
        {
            _useDebug = useDebug;
            _holder = holder;
            _animationSoundDuration = animationSoundDuration;
            _waitEndFrame = new WaitForEndOfFrame();
        }

        public void AnimateMute(IAudioController controller, float startValue = 1f, float endValue = 0f, Action endCallback = null)
        {
            // Not tracked in _soundAnimations, so a later WSave call cannot stop it, and two fades
            // on one controller can run together.
            AnimateVolume(controller, startValue, endValue, endCallback);
        }

        public void AnimateUnMute(IAudioController controller, float startValue = 0f, float endValue = 1f, Action endCallback = null)
        {
            // Resets startValue before the fade. The wrapped callback resets endValue, but
            // TweakVolume runs the callback before its own final SetTempVolume(endValue), so that
            // final value remains set afterwards.
            controller.ResetTempVolume(startValue);
            AnimateVolume(controller, startValue, endValue, () =>
            {
                endCallback?.Invoke();
                controller.ResetTempVolume(endValue);
            });
        }

        public void AnimateMuteWSave(IAudioController controller, float startValue = 1f, float endValue = 0f, Action endCallback = null)
        {
            AnimateVolumeWSave(controller, startValue, endValue, endCallback);
        }

        public void AnimateUnMuteWSave(IAudioController controller, float startValue = 0f, float endValue = 1f, Action endCallback = null)
        {
            controller.ResetTempVolume(startValue);
            AnimateVolumeWSave(controller, startValue, endValue, () =>
            {
                endCallback?.Invoke();
                controller.ResetTempVolume(endValue);
            });
        }

        private void AnimateVolumeWSave(IAudioController controller, float startValue, float endValue, Action endCallback)
        {
            if (!_soundAnimations.ContainsKey(controller.Id))
            {
                _soundAnimations.Add(controller.Id, null);
            }

            if (_soundAnimations[controller.Id] != null)
            {
                // A stopped fade never reaches its end, so its callback and final SetTempVolume
                // are skipped.
                _holder.StopCoroutine(_soundAnimations[controller.Id]);
                // The stopped fade's last step value would otherwise stay and cap the volume.
                controller.ResetAllTempVolumes();
            }

            _soundAnimations[controller.Id] = AnimateVolume(controller, startValue, endValue, endCallback);
        }

        private Coroutine AnimateVolume(IAudioController controller, float startValue, float endValue, Action endCallback)
        {
            return _holder.StartCoroutine(TweakVolume(controller, startValue, endValue, endCallback));
        }

        private IEnumerator TweakVolume(IAudioController controller, float startValue, float endValue, Action endCallback)
        {
            var startStamp = Time;
            if (_useDebug)
            {
                Log($"Im[{controller.Id}] Start Animate volume [{startValue}]=>[{endValue}]  [{controller.AudioClip}]");
            }

            var progress = 0f;
            var previousValue = startValue;
            controller.SetTempVolume(previousValue);
            while (progress < 1f)
            {
                // Real-time fraction elapsed. Mathf.Lerp clamps it to 0..1, so the frame that
                // overshoots lands exactly on endValue and ends the loop. Example: duration 0.5 s,
                // 0.2 s elapsed, fading from 1 to 0 gives progress 0.4 and value 0.6.
                progress = (Time - startStamp) / _animationSoundDuration;

                float value = Mathf.Lerp(startValue, endValue, progress);
                // Rounds to hundredths using Math.Round's default to-even midpoint rule.
                value = (float)Math.Round(value, 2);

                controller.SetTempVolume(value);
                // The new step is set before the previous one is reset, and previousValue tracks
                // which value to reset on the next frame and at the end.
                controller.ResetTempVolume(previousValue);
                previousValue = value;

                yield return _waitEndFrame;
            }

            // The callback runs while the last step value is still set, before it is swapped for
            // endValue.
            endCallback?.Invoke();

            controller.ResetTempVolume(previousValue);
            controller.SetTempVolume(endValue);

            if (_useDebug)
            {
                Log($"Im[{controller.Id}] Finish Animate volume [{startValue}]=>[{endValue}] [{controller.AudioClip}]");
            }
        }

        /// <summary>
        /// realtimeSinceStartup ignores Time.timeScale, so fades still progress when the game is
        /// paused by scaling time.
        /// </summary>
        private float Time => UnityEngine.Time.realtimeSinceStartup;

        private void Log(string message)
        {
            // Appends the full stack trace to show which call started or finished a fade.
            Debug.Log($"[{GetType()}] {message}\n{Environment.StackTrace}");
        }
    }
}
