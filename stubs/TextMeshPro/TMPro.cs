// Stand-in for TextMeshPro (TMPro): TMP texts and the input field.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text;
        [SerializeField] private bool _richText = true;
        [SerializeField] private float _fontSize = 36;

        public virtual string text { get => _text; set => _text = value ?? ""; }
        public bool richText { get => _richText; set => _richText = value; }
        public float fontSize { get => _fontSize; set => _fontSize = value; }

        /// <summary>An estimate: half the font size for each character of the longest line, rich text tags left out.</summary>
        public float preferredWidth =>
            (_richText ? Regex.Replace(_text, "<[^>]*>", "") : _text).Split('\n').Max(l => l.Length) * _fontSize * 0.5f;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Password = 7 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string _text;
        [SerializeField] private ContentType _contentType;
        [SerializeField] private OnChangeEvent _onValueChanged;
        [SerializeField] private SubmitEvent _onEndEdit, _onSubmit;

        public OnValidateInput onValidateInput { get; set; }
        public OnChangeEvent onValueChanged => _onValueChanged;
        public SubmitEvent onEndEdit => _onEndEdit;
        public SubmitEvent onSubmit => _onSubmit;

        /// <summary>Password only changes how the text is shown; the text is the typed one.</summary>
        public ContentType contentType { get => _contentType; set => _contentType = value; }

        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (value == _text) return;
                _text = value;
                _onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Stand-in only: types as a user does. Each char goes through onValidateInput (a '\0' answer drops it),
        /// then onValueChanged; '\b' deletes the last char; '\n' submits (onSubmit, onEndEdit) instead of being typed.
        /// </summary>
        public void SimulateTyping(string input)
        {
            if (!IsInteractable()) return;
            Select();
            foreach (var ch in input)
            {
                if (ch == '\n')
                {
                    _onSubmit.Invoke(_text);
                    _onEndEdit.Invoke(_text);
                }
                else if (ch == '\b')
                {
                    if (_text.Length > 0) text = _text[..^1];
                }
                else
                {
                    var c = onValidateInput?.Invoke(_text, _text.Length, ch) ?? ch;
                    if (c != '\0') text = _text + c;
                }
            }
        }
    }
}
