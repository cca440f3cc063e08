/*
 * Component that plays a clip looked up by name in a CutsceneSoundLibrary once on its SoundType;
 * in the editor an unset library is filled in from the hierarchy.
 */
using UnityEngine;

using WELVIZA.Architecture;

using SolroLix.Extensions;

namespace WELVIZA.Sounds
{
    [AddComponentMenu("Sounds/PlaySoundFrom LOCAL Library")]
    public class PlaySoundFromLocalLibrary : BaseMonoBehaviour , IAudioComponent
    {
        [SerializeField] private string _audioClip;
        [SerializeField] private SoundType _soundType;
        [SerializeField] private CutsceneSoundLibrary _library;
        public void Do()
        {
            // With no library assigned, null is passed to the sound manager as the clip.
            ISoundManager.Instance.PlayOneShot(_library?.GetAudioClip(_audioClip), _soundType);
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            // GetComponentInParent searches this object first and then its parents; an error is
            // logged only if both steps find nothing.
            if (_library.IsNullOrDefault())
                _library = GetComponentInParent<CutsceneSoundLibrary>();

            if (_library.IsNullOrDefault())
                Debug.LogError(string.Format("[{0}] Cant find {1}", GetType(), nameof(CutsceneSoundLibrary)), this);
        }
    }
}
