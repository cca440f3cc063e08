/*
 * Fills a player card from a ClassMate: the nickname and, when one is given, the avatar loaded by
 * its URI.
 */
using TMPro;
using UnityEngine;
using WELVIZA.UiElements;
using WELVIZA.Windows.StudentSeating;

namespace WELVIZA.Windows.Gifts
{
    /// <summary>
    /// Shows a player's avatar and nickname.
    /// </summary>
    public class CharacterDisplay : MonoBehaviour
    {
        [SerializeField] private UriImageControl _avatar;
        [SerializeField] private TMP_Text _nickname;

        public void SetPlayer(ClassMate player)
        {
            _nickname.text = player.nickname;
            // With a null or empty avatar the control keeps whatever image it already shows.
            if (!string.IsNullOrEmpty(player.avatar))
            {
                _avatar.SetUriImage(player.avatar);
            }
        }
    }
}
