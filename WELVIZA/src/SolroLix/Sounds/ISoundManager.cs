/*
 * Two contracts for playing sounds. One addresses sounds by channel number. The other addresses
 * them by an int controller id, the same type its play methods return, and adds stop-all,
 * application pause and controller lookup.
 */
using UnityEngine;

namespace SolroLix.Sounds
{
    public interface ISoundChanelManager{
        public int PlayOneShot (AudioClip audioClip, int channel);
        public int PlayRepeat(AudioClip audioClip, int channel);
        public void PauseChannel (int channel, bool isPaused);
        public void StopChannel (int channel);
    }

    public interface ISoundManager {
        public int PlayRepeat(AudioClip audioClip);

        public int PlayOneShot(AudioClip audioClip);

        public void PauseSound (int controllerId, bool isPause);
        public void StopSound (int controllerId);

        public void StopAll ();
        public void SetApplicationPause (bool pauseStatus);

        public IAudioController GetController (int controllerId);
    }
}
