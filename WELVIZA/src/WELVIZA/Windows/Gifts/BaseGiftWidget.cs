using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.UiElements;
using SolroLix.Extensions;

namespace WELVIZA.Windows.Gifts
{
    /// <summary>
    /// One player in a gifts tab: the avatar, the nickname and a button.
    /// </summary>
    public class BaseGiftWidget : MonoBehaviour
    {
        [SerializeField] private UriImageControl _avatar;
        [SerializeField] private TMP_Text _nickname;
        [SerializeField] private Button _button;

        public void Initialize(Action onClick, string avatar, string nickname)
        {
            _nickname.text = nickname;
            if (!string.IsNullOrEmpty(avatar))
            {
                _avatar.SetUriImage(avatar);
            }
            _button.AddOnButtonClickSafe(() => onClick?.Invoke());
        }
    }
}
