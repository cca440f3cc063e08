using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using SolroLix.Extensions;

namespace SolroLix.Sounds
{
    public class AudioController : IAudioController, IAudioControllerEngine
    {
        public event Action<IAudioController> onEnded;

        public int Id { get; }
        public AudioClip AudioClip { get; private set; }

        private readonly AudioSource _audioSource;
        private bool _isRepeat;
        private bool _wasPlayed;

        [Range(MIN_VOLUME_VALUE, MAX_VOLUME_VALUE)] private float _constVolume;
        [Range(MIN_VOLUME_VALUE, MAX_VOLUME_VALUE)] private float _tempVolume;

        private bool _canBeIdle = true;

        public const float MAX_VOLUME_VALUE = 1f;
        public const float MIN_VOLUME_VALUE = 0f;

        private bool _isIdle = true;

        private List<float> _tempVolumes = new List<float>(5);

        public AudioController(int id, AudioSource audioSource)
        {
            Id = id;
            _audioSource = audioSource;
        }


        public void SetConstVolume(float value)
        {
            _constVolume = Mathf.Clamp01(value);
            UpdateVolume();
        }

        public void SetTempVolume(float value)
        {
            _tempVolumes.Add(value);
            if (SoundManager.ENABLE_DEBUG_LOG)
                Debug.Log($"[{GetType()}] [{Id}] Added NEW TEMP volume [{value}]. All:{_tempVolumes.GetAsString(format: "[{0}]")}");
            UpdateVolume();
        }

        public void ResetTempVolume(float value)
        {
            _tempVolumes.Remove(value);
            if (SoundManager.ENABLE_DEBUG_LOG)
                Debug.Log($"[{GetType()}] [{Id}] Remove TEMP volume [{value}]. All:{_tempVolumes.GetAsString(format: "[{0}]")}");
            UpdateVolume();
        }

        public void ResetAllTempVolumes()
        {
            _tempVolumes.Clear();
        }

        private void UpdateVolume()
        {
            float setVolume = Mathf.Clamp(GetTempVolume(), MIN_VOLUME_VALUE, _constVolume);
            _audioSource.volume = setVolume;
        }

        public void Set(AudioClip audioClip)
        {
            _isIdle = false;
            AudioClip = audioClip;
            _audioSource.clip = AudioClip;
            _wasPlayed = false;
        }

        public void Play()
        {
            if (AudioClip == null)
            {
                Stop();
                return;
            }

            if (SoundManager.ENABLE_DEBUG_LOG)
                Debug.Log($"[{GetType()}] Im[{Id}] Start Playing. Clip[{AudioClip.name}]:[{AudioClip.length}]\n{Environment.StackTrace}");

            _isIdle = false;
            _isRepeat = false;
            _audioSource.Play();

            UpdateVolume();
            _audioSource.loop = false;
            _wasPlayed = true;
        }

        public void Stop()
        {
            _audioSource.Stop();
            _wasPlayed = false;
            Destroy();
        }

        public void Update()
        {
            if (_audioSource == null)
            {
                Debug.LogError($"[{GetType()}] Wait! Wat?! I had lost my audio source!!!\n My ID [{Id}]");
                return;
            }

            if (AudioClip == null || _audioSource.isPlaying || !_wasPlayed)
                return;

            if (_isRepeat)
                _audioSource.Play();
            else
                Destroy();
        }

        private void Destroy()
        {
            if (SoundManager.ENABLE_DEBUG_LOG)
                Debug.Log($"[{GetType()}] Im[{Id}] was Destroyed. Clip[{AudioClip}]\n{Environment.StackTrace}");

            ResetAllTempVolumes();
            AudioClip = null;
            if (_audioSource != null)
            {
                _audioSource.Stop();
                _audioSource.clip = null;
            }

            _isIdle = true;
            onEnded?.Invoke(this);
        }

        public void PlayRepeat()
        {
            Play();
            _isRepeat = true;
            _audioSource.loop = true;
        }

        public void Pause(bool value)
        {
            if (value)
                _audioSource.Pause();
            else
                _audioSource.UnPause();
        }

        public float GetConstVolume()
        {
            return _constVolume;
        }

        public float GetTempVolume()
        {
            if (!_tempVolumes.Any())
                return GetConstVolume();

            return _tempVolumes.Min();
        }

        public void SetNeverIdle()
        {
            _canBeIdle = false;
        }

        public bool IsIdle => _canBeIdle && _isIdle;

        bool IAudioController.isPlaying => _audioSource.isPlaying;

        float IAudioController.GetRemainingTime()
        {
            if (!_audioSource.isPlaying)
                return 0f;
            return AudioClip.length - _audioSource.time;
        }

        public void SetAudioMixerGroup(AudioMixerGroup group)
        {
            _audioSource.outputAudioMixerGroup = group;
        }
    }
}
