/*
 * Channel-based sound manager whose channel ids are SoundType values, with per-channel volumes
 * rounded and persisted through a save-data controller. It reacts to game messages: effect, UI and
 * click sounds play once on the Effects channel, speech plays on Dialogue, volume changes update
 * and save a channel, and scene load or unload messages reconcile the Background channel with the
 * scene's clip list. The constructor publishes the static Instance and applies saved volumes, and
 * messages are handled only after Subscribe.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Preservation;
using SolroLix.Extensions;
using SolroLix.Sounds;

using SolroLix.Sounds.Animations;
using System;
using System.Linq;
using WELVIZA.Messages;
using SolroLix.Preservation;
using static SolroLix.Sounds.Animations.SoundVolumeAnimator;

namespace WELVIZA.Sounds
{
    public class WELVIZASoundManager : ChanelSoundManager<AudioController, SoundChannelConfig>,
    ISoundManager, SolroLix.Sounds.ISoundManager
    {
        /// <summary>
        /// Set in the constructor, so the most recently constructed manager replaces any earlier
        /// one.
        /// </summary>
        public static ISoundManager Instance;

        /// <summary>
        /// Created on first access through Data, so read that property before calling SaveData on
        /// this field.
        /// </summary>
        private SaveDataController<SoundSettingData> _controller;

        public WELVIZASoundManager(
            MonoBehaviour holder,
            float animationSoundDuration,
            ISoundLibrary soundLibrary,
            SoundChannelConfig[] soundChannelConfigs
            ) : base(soundChannelConfigs, null, holder.gameObject)
        {
            Instance = this;
            _animator = new SoundVolumeAnimator(holder, animationSoundDuration, false);
            _soundLibrary = soundLibrary;
            // Runs after the animator and the library are assigned; SoundManagerHolder calls it
            // again from Start.
            ApplySavedVolumes();
        }

        private readonly ISoundLibrary _soundLibrary;
        private readonly SoundVolumeAnimator _animator;

        private SoundSettingData Data
        {
            get
            {
                if (_controller.IsNullOrDefault())
                {
                    // Created lazily under this type's id, with CreateDefaultData handed over as
                    // the source of default data.
                    _controller = new SaveDataController<SoundSettingData>(SoundSettingData.UniqId, CreateDefaultData);
                }
                return _controller.GetData();
            }
        }

        /// <summary>
        /// Builds one entry for each SoundType value, each at volume 1.
        /// </summary>
        private static SoundSettingData CreateDefaultData()
        {
            var result = new SoundSettingData();
            foreach (SoundType soundType in Enum.GetValues(typeof(SoundType)).OfType<SoundType>())
            {
                result.SaveData.Add(new SoundSaveData() { SoundType = (int)soundType, Volume = 1 });
            }
            return result;
        }

        /// <summary>
        /// Holds the active message subscriptions and is null while unsubscribed.
        /// </summary>
        private IDisposable[] _disposables = null;

        private void PlaySpeech(IAudioController audioController)
        {
            // Only the concrete AudioController can be set up, so any other implementation is
            // ignored and nothing plays.
            if (audioController is not AudioController controller) return;
            SetUpController(controller, (int)SoundType.Dialogue);
            PlayOneShot(controller);
        }

        private void PlaySpeech(AudioClip audioClip)
        {
            PlayOneShot(audioClip, SoundType.Dialogue);
        }

        private void PlayEffect(AudioClip audioClip)
        {
            PlayOneShot(audioClip, SoundType.Effects);
        }

        private void PlayEffectLibrary(string cellName)
        {
            PlayOneShot(_soundLibrary.GetAudioClip(cellName), SoundType.Effects);
        }

        /// <summary>
        /// устанавливает необходимые параметры и возвращает интерфейс для дальнейщего управления
        /// </summary>
        public IAudioController GetController(SoundType soundType)
        {
            // The SoundType value doubles as a controller id here; CreateNewId keeps generated ids
            // above every SoundType value, so they never clash.
            AudioController controller = GetController((int)soundType);
            controller.SetNeverIdle();
            return SetSoundController(controller, null);
        }

        /// <summary>
        /// Check scene contains SoundSource and play sounds
        /// </summary>
        private void LoadNewScene(GameSceneSO sceneSo)
        {
            // Reconciles the Background channel with the new scene: controllers whose clip is
            // listed stay and are animated in, unlisted ones are removed, and listed clips that
            // nothing plays start looping. Example: if A and B are playing and the scene lists A
            // and C, then A stays, B is removed and C starts.
            if (!TryGetSceneAudioClip(sceneSo, out IList<AudioClip> audioClips)) return;

            const int channelId = (int)SoundType.Background;

            Dictionary<AudioController, bool> stayControllers = new Dictionary<AudioController, bool>();
            DoWithChannel(new int[] { channelId }, (controller) =>
            {
                bool contains = audioClips.Contains(controller.AudioClip);
                if (!stayControllers.ContainsKey(controller))
                {
                    stayControllers.Add(controller, false);
                }
                // OR-ing keeps a controller once any visit matched it. Removing the matched clip
                // means a second controller on the same clip no longer finds it and is dropped,
                // and the clip is not started again below. The list is a copy, so the asset is
                // untouched.
                stayControllers[controller] |= contains;
                if (contains)
                {
                    _animator.AnimateUnMuteWSave(controller, 0, 1, controller.ResetAllTempVolumes);
                    audioClips.Remove(controller.AudioClip);
                }

            });

            // With an empty clip list nothing matches, so every Background controller is removed
            // and none is started.
            stayControllers.Where(p => !p.Value).Select(p => p.Key).ForAll(RemoveControllerFromChannel);

            foreach (AudioClip clip in audioClips)
            {
                int id = PlayRepeat(clip, channelId);
                AudioController controller = GetController(id);
                _animator.AnimateUnMuteWSave(controller, 0, 1, null);
            }
        }

        private void UnloadSceneForSoundManager(GameSceneSO sceneSo)
        {
            if (!TryGetSceneAudioClip(sceneSo, out IList<AudioClip> audioClips)) return;

            const int channelId = (int)SoundType.Background;

            DoWithChannel(new int[] { channelId }, (controller) =>
            {
                // Only controllers that play this scene's clips are muted, with controller.Stop
                // handed to the animation as its callback; other background sounds keep playing.
                if (audioClips.Contains(controller.AudioClip))
                {
                    _animator.AnimateMuteWSave(controller, 1, 0, controller.Stop);
                }
            });
        }

        private static bool TryGetSceneAudioClip(GameSceneSO sceneSo, out IList<AudioClip> clips)
        {
            clips = null;
            // A null scene returns false without logging, a scene without a SoundSource logs and
            // returns false, and an empty clip list logs but still returns true.
            if (sceneSo == null) return false;
            if (sceneSo.soundSource == null)
            {
                Debug.LogError($"SCENE {sceneSo} DONT HAVE ANY BACKGROUND SOUNDS");
                return false;
            }
            clips = sceneSo.soundSource.GetBackgroundSounds();
            if (clips.Count == 0)
            {
                Debug.LogError($"SCENE {sceneSo} HAVE SOUND SOURCE. BUT NOT SET  ANY SOUNDS");
            }
            return true;
        }

        private void StopDialogue()
        {
            StopChannel((int)SoundType.Dialogue);
        }

        public void StopSound(SoundType soundType)
        {
            StopChannel((int)soundType);
        }

        protected override int CreateNewId()
        {
            int maxTypeId = (int)Enum.GetValues(typeof(SoundType)).OfType<SoundType>().Max();
            int maxId = _controllers.Any() ? _controllers.Keys.Max() : 0;
            // Example: if the largest SoundType value were 4, an empty manager yields 5 and keys
            // {2, 7} yield 8, so new ids stay above both the type-valued ids and the existing
            // keys.
            return Math.Max(maxTypeId, maxId) + 1;
        }

        protected override AudioController CreateController(int id, AudioSource source)
        {
            return new AudioController(id, source);
        }

        public int PlayRepeat(AudioClip audioClip, SoundType soundType)
        {
            return PlayRepeat(audioClip, (int)soundType);
        }

        public int PlayOneShot(AudioClip audioClip, SoundType soundType)
        {
            return PlayOneShot(audioClip, (int)soundType);
        }

        public int PlayRepeat(string audioPath, SoundType soundType)
        {
            return PlayRepeat(_soundLibrary.GetAudioClip(audioPath), soundType);
        }


        public int PlayOneShot(string audioPath, SoundType soundType)
        {
            return PlayOneShot(_soundLibrary.GetAudioClip(audioPath), soundType);
        }

        public void PauseSoundType(bool isPaused, SoundType soundType)
        {
            PauseChannel((int)soundType, isPaused);
        }

        protected float GetVolumeForChannel(int channel)
        {
            // Accessing Data first ensures _controller exists before SaveData is called. A missing
            // channel defaults to 1 here, while SoundSettingData.GetVolumeFor returns 0 in that
            // case.
            SoundSaveData saveData = Data.SaveData.FirstOrDefault(d => d.SoundType == channel);
            if (saveData.IsNullOrDefault())
            {
                saveData = new SoundSaveData() { SoundType = channel, Volume = 1 };
                Data.SaveData.Add(saveData);
                _controller.SaveData();
            }
            return saveData.Volume;
        }

        protected override void SetVolumeChannel(int channel, float value)
        {
            // Rounds to two decimals before applying and storing, so 0.456 becomes 0.46 and the
            // saved value matches what the channel uses.
            value = (float)Math.Round(value, 2);
            base.SetVolumeChannel(channel, value);
            SoundSaveData saveData = Data.SaveData.FirstOrDefault(d => d.SoundType == channel);
            if (saveData.IsNullOrDefault())
            {
                Data.SaveData.Add(new SoundSaveData() { SoundType = channel, Volume = value });
            }
            else
            {
                saveData.Volume = value;
            }
            // Saves on every call, including once for each entry that ApplySavedVolumes replays.
            _controller.SaveData();
        }

        public void ApplySavedVolumes()
        {
            SoundSettingData data = Data;
            // Each entry is found again inside SetVolumeChannel, so nothing is added to the list
            // while it is being enumerated.
            foreach (SoundSaveData saveData in data.SaveData)
            {
                SetVolumeChannel(saveData.SoundType, saveData.Volume);
            }
        }

        public SoundSettingData GetSoundSettingData() => Data;

        public void Subscribe()
        {
            // Unsubscribing first means repeated calls, such as several OnEnable passes, keep one
            // set of subscriptions instead of stacking handlers.
            Unsubscribe();
            _disposables = new IDisposable[]
            {
                MessageUtility.Subscribe<ChangeVolumeMessage>(OnMessage),
                MessageUtility.Subscribe<UnloadSceneMessage>(OnMessage),
                MessageUtility.Subscribe<LoadedSceneMessage>(OnMessage),
                MessageUtility.Subscribe<EndDialogMessage>(OnMessage),
                MessageUtility.Subscribe<PlayUISoundMessage>(OnMessage),
                MessageUtility.Subscribe<PlaySFXMessage>(OnMessage),
                MessageUtility.Subscribe<PlaySpeechAudioClipMessage>(OnMessage),
                MessageUtility.Subscribe<PlaySpeechAudioSourceMessage>(OnMessage),
                MessageUtility.Subscribe<ClickUIMessage>(OnMessage),
                MessageUtility.Subscribe<PlaySFXInLibraryMessage>(OnMessage),
                MessageUtility.Subscribe<PlayUISoundInLibraryMessage>(OnMessage),
            };
        }

        public void Unsubscribe()
        {
            _disposables?.Dispose();
            _disposables = null;
        }

        private void OnMessage(ChangeVolumeMessage message) => SetVolumeChannel((int)message.SoundType, message.Volume);
        private void OnMessage(UnloadSceneMessage message) => UnloadSceneForSoundManager(message.GameSceneSO);
        private void OnMessage(LoadedSceneMessage message) => LoadNewScene(message.GameSceneSO);
        private void OnMessage(EndDialogMessage message) => StopDialogue();
        private void OnMessage(PlayUISoundMessage message) => PlayEffect(message.AudioClip);
        private void OnMessage(PlaySFXMessage message) => PlayEffect(message.AudioClip);
        private void OnMessage(PlaySpeechAudioClipMessage message) => PlaySpeech(message.AudioClip);
        private void OnMessage(PlaySpeechAudioSourceMessage message) => PlaySpeech(message.AudioController);
        private void OnMessage(ClickUIMessage message) => PlayEffect(message.Clip);
        /// <summary>
        /// Both library messages look the clip up by name in the sound library and play it once on
        /// the Effects channel.
        /// </summary>
        private void OnMessage(PlaySFXInLibraryMessage message) => PlayEffectLibrary(message.Name);
        private void OnMessage(PlayUISoundInLibraryMessage message) => PlayEffectLibrary(message.Name);
    }
}
