/*
 * An audio player contract: set a clip, play, pause or stop, query the remaining time and idle
 * state, change a temporary volume, and get onEnded, which passes the player itself. A separate
 * interface sets the player's mixer group.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace SolroLix.Sounds
{
    public interface IAudioController
    {
        int Id { get; }
        
        void Set(AudioClip audioClip);
        void Play();
        void Stop();
        void Pause (bool value);
        float GetRemainingTime ();
        bool isPlaying { get; }
        bool IsIdle { get; }
        event System.Action<IAudioController> onEnded;

        void SetTempVolume (float lerp);
        void ResetTempVolume (float lerp);
        void ResetAllTempVolumes ();
        float GetTempVolume ();
        
        AudioClip AudioClip { get; }

        void SetNeverIdle ();
    }

    public interface IAudioControllerEngine {
        void SetAudioMixerGroup (AudioMixerGroup group);
    }
}
