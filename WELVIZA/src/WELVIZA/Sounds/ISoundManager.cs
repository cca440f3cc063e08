/*
 * Sound manager contract layered on the library one. It plays a clip, or a clip given by path,
 * once or repeatedly on a SoundType. It pauses and stops a type and returns its controller or the
 * sound settings. Instance forwards to WELVIZASoundManager.Instance.
 */
using UnityEngine;

namespace WELVIZA.Sounds
{
    public interface ISoundManager : SolroLix.Sounds.ISoundManager
    {
        public static ISoundManager Instance => WELVIZASoundManager.Instance;
        int PlayRepeat(AudioClip audioClip, SoundType soundType);
        int PlayOneShot(AudioClip audioClip, SoundType soundType);

        int PlayRepeat(string audioPath, SoundType soundType);
        int PlayOneShot(string audioPath, SoundType soundType);

        void PauseSoundType(bool isPaused, SoundType soundType);
        void StopSound(SoundType soundType);

        IAudioController GetController(SoundType soundType);

        SoundSettingData GetSoundSettingData();
    }
}
