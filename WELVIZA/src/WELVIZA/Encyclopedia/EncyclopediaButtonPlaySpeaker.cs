/*
 * A toggle button that starts and stops an article's speech. Each click flips a played flag, swaps
 * the label between the two inspector strings, and publishes either a play-clip message or an
 * end-dialog message. Init resets the state to stopped and re-registers the click handler.
 * Disabling the button while it is playing also publishes end-dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using TMPro;

namespace WELVIZA.Encyclopedia
{
    public class EncyclopediaButtonPlaySpeaker : MonoBehaviour
    {
        [Header("Поля для заполнения")]
        [SerializeField] 
        private string playName;
        [SerializeField] 
        private string stopName;

        private AudioClip _soundClip;
        private bool _isPlayed;
        private string _textButton;
        private TMP_Text _textRef;
        private Button _buttonRef;

        public void Init(EncyclopediaArticle article)
        {
            _buttonRef = GetComponent<Button>();
            // The clip is captured at Init time, so a later Init with another article replaces it.
            _soundClip = article.SoundClip;
            
            _textRef = GetComponentInChildren<TMP_Text>();

            _isPlayed = false;
            UpdateButtonText();
            
            // Removing the handler before adding it keeps repeated Init calls from attaching
            // PlaySpeaker more than once.
            _buttonRef.onClick.RemoveListener(PlaySpeaker);
            _buttonRef.onClick.AddListener(PlaySpeaker);
        }

        private void PlaySpeaker()
        {
            _isPlayed = !_isPlayed;
            UpdateButtonText();

            if (_isPlayed)
                new PlaySpeechAudioClipMessage(_soundClip).Publish();
            else
                new EndDialogMessage().Publish();
        }

        private void OnDisable()
        {
            if (_isPlayed)
                new EndDialogMessage().Publish();
        }

        private void UpdateButtonText() 
            => _textRef.text = _isPlayed ? stopName : playName;
    }

}
