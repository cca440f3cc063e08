/*
 * Keeps a pool of audio controllers keyed by integer id, each backed by its own AudioSource added
 * to the shared GameObject. A play request reuses the first idle controller or grows the pool,
 * resets its temporary volume, loads the clip and starts it once or looping, then returns the
 * controller id. Pause and stop calls act on a controller by id, and Update is forwarded to every
 * controller. Application pause halts whatever is playing, mutes the listener and, on resume,
 * restarts only those sounds.
 */
#region

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Sounds;
using SolroLix.Extensions;

#endregion

namespace SolroLix.Sounds
{
    public class SoundManager<T> : SoundManager, ISoundManager
        where T : AudioController
    {
        /// <summary>
        /// Ids start at 1; 0 means "no controller", returned for a null clip and treated as "assign
        /// a new id" on creation.
        /// </summary>
        protected readonly Dictionary<int, T> _controllers = new Dictionary<int, T>();
        private readonly List<T> _pausedByApplication = new List<T>();

        public SoundManager(AudioListener audioListener, GameObject gameObject) : base(audioListener, gameObject)
        {
        }

        /// <summary>
        /// A nonzero id is kept as given, so GetController can create a controller under a specific
        /// unknown id.
        /// </summary>
        private T CreateAudioController(int id = 0)
        {
            var source = _gameObject.AddComponent<AudioSource>();
            if (id == 0) id = CreateNewId();
            var audioController = CreateController(id, source);
            _controllers.Add(id, audioController);
            audioController.SetConstVolume(GetConstVolume(id));
            audioController.SetTempVolume(1f);
            return audioController;
        }

        protected virtual float GetConstVolume(int controllerId)
        {
            return 1;
        }

        protected virtual T CreateController(int id, AudioSource source)
        {
            // The cast through object compiles for any T but fails at runtime if T is a subclass,
            // so such managers must override this.
            return (T) (object) new AudioController(id, source);
        }

        protected virtual int CreateNewId()
        {
            // Keys {1, 2, 5} give 6; an empty pool gives DefaultIfEmpty's 0, so 1. Gaps are never
            // reused.
            return _controllers.Keys.DefaultIfEmpty().Max() + 1;
        }

        protected T GetController(int id = 0)
        {
            // Lookup or create: an unknown id, including 0, produces a new controller instead of
            // failing.
            return !_controllers.ContainsKey(id) ? CreateAudioController(id) : _controllers[id];
        }

        IAudioController ISoundManager.GetController(int id)
        {
            return GetController(id);
        }

        private T GetFirstIdle()
        {
            // Idle controllers are reused before the pool grows; no removal happens here, so the
            // pool never shrinks.
            return _controllers.Values.FirstOrDefault(c => c.IsIdle) ?? CreateAudioController();
        }

        public virtual int PlayRepeat(AudioClip audioClip)
        {
            // A null clip plays nothing and returns 0.
            if (audioClip == null) return 0;
            var controller = SetSoundController(null, audioClip);
            return PlayRepeat(controller).Id;
        }

        public virtual int PlayOneShot(AudioClip audioClip)
        {
            if (audioClip == null) return 0;
            var controller = SetSoundController(null, audioClip);
            return PlayOneShot(controller).Id;
        }

        protected T PlayRepeat(T controller)
        {
            controller.PlayRepeat();
            return controller;
        }

        protected T PlayOneShot(T controller)
        {
            controller.Play();
            return controller;
        }

        protected T SetSoundController(T controller, AudioClip audioClip)
        {
            // A null controller means "take any idle one"; temporary volumes are then reset to
            // full.
            controller ??= GetFirstIdle();
            controller.ResetAllTempVolumes();
            controller.SetTempVolume(1f);
            // With no clip, the controller keeps whatever clip it already had.
            if (audioClip == null) return controller;
            controller.Set(audioClip);
            return controller;
        }

        public virtual void PauseSound(int controllerId, bool isPause)
        {
            // Unknown ids are ignored rather than creating a controller, unlike GetController.
            if (_controllers.TryGetValue(controllerId, out var controller))
                controller?.Pause(isPause);
        }

        public virtual void StopSound(int controllerId)
        {
            if (_controllers.TryGetValue(controllerId, out var controller))
                controller?.Stop();
        }

        public virtual void Update()
        {
            _controllers.Values.ForAll(c => c.Update());
        }

        public virtual void SetApplicationPause(bool pauseStatus)
        {
            // Only the sounds playing when the application pauses are resumed, not those the game paused.
            if (pauseStatus) _pausedByApplication.AddRange(_controllers.Values.Where(c => ((IAudioController) c).isPlaying));
            // The same list is paused on suspend and unpaused on resume, then cleared so the next
            // suspend starts fresh.
            _pausedByApplication.ForAll(c => { c.Pause(pauseStatus); });
            if (!pauseStatus) _pausedByApplication.Clear();
            // AudioListener.volume is global, so resume sets it to 1 regardless of any earlier
            // value.
            AudioListener.volume = pauseStatus ? 0 : 1;
        }

        public virtual void StopAll()
        {
            _controllers.Values.ForAll(c => c.Stop());
        }
    }
}
