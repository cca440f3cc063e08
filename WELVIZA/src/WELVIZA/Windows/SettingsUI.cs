using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using WELVIZA.Sounds;

namespace WELVIZA.Windows
{
    /// <summary>
    /// Settings window: each slider shows the saved volume of its sound channel and sends every
    /// change as a ChangeVolumeMessage.
    /// </summary>
    public class SettingsUI : BaseWindow
    {
        [SerializeField] private Slider _backgroundSlider;
        [SerializeField] private Slider _effectsSlider;
        [SerializeField] private Slider _dialogueSlider;
        [SerializeField] private Button _buttonClose;

        public override void Initialize()
        {
            base.Initialize();
            _buttonClose.onClick.AddListener(Close);

            BindSlider(_backgroundSlider, SoundType.Background);
            BindSlider(_effectsSlider, SoundType.Effects);
            BindSlider(_dialogueSlider, SoundType.Dialogue);
        }

        /// <summary>
        /// The saved value is set before the listener is added, so opening sends nothing.
        /// </summary>
        private static void BindSlider(Slider slider, SoundType soundType)
        {
            slider.value = ISoundManager.Instance.GetSoundSettingData().GetVolumeFor((int)soundType);
            slider.onValueChanged.AddListener(volume => new ChangeVolumeMessage(soundType, volume).Publish());
        }
    }
}
