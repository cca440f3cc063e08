/*
 * Name step that validates the name, surname and nickname fields before storing them in
 * PlayerProfile, and offers a random nickname built from the profile's name. RandomizeName may add
 * a random prefix and a random postfix from GameAssetsManager's nickname list, then cuts the
 * result to _maxInputLength.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.UiElements.Validation;
using SolroLix.Extensions;
using Random = UnityEngine.Random;

namespace WELVIZA.Character.Customization
{
    public class ChangeNameView : CharacterCustomizationView
    {
        [SerializeField] private InputFieldValidator nameInputField;
        [SerializeField] private InputFieldValidator surnameInputField;
        [SerializeField] private InputFieldValidator nicknameInputField;

        [SerializeField] private Button randomNicknameButton;
        [SerializeField] private int _maxInputLength = 11;
        
        private void RandomizeName()
        {
            var nicknameList = GameAssetsManager.Instance.NicknameList;

            // The int Range excludes its maximum, so each value is 0 or 1 and each part is used
            // about half the time.
            var usePrefix = Random.Range(0, 2) > 0;
            var usePostfix = Random.Range(0, 2) > 0;
            var nickname = GetPlayerName();
            
            if (usePrefix) nickname = nicknameList.Prefix.GetRandom() + nickname;
            if (usePostfix) nickname += nicknameList.Postfix.GetRandom();

            // With the default 11, a 7-letter name plus a 3-letter prefix and a 4-letter postfix
            // makes 14 characters. Only the first 11 are kept, so the postfix is cut to its first
            // letter.
            if (nickname.Length > _maxInputLength)
            {
                nickname = nickname.Substring(0, _maxInputLength);
            }

            nicknameInputField.SetText(nickname);
        }

        private string GetPlayerName()
        {
            return PlayerProfile.Instance.Name;
        }

        protected override void Activate()
        {
            randomNicknameButton.AddOnButtonClickSafe(RandomizeName);
            nicknameInputField.SetText(PlayerProfile.Instance.Nickname);

            SetConfirmButtonActive(true);
            SetBackButtonActive(true);
        }

        protected override void CallConfirmButtonPressed()
        {
            // A hidden or disabled field counts as valid. On any failure nothing is saved and the
            // listeners stay attached.
            if (!IsNameCorrect() || !IsSurnameCorrect() || !IsNicknameCorrect()) return;
            PlayerData.SetName(CurrentNameInput, CurrentSurnameInput, CurrentNicknameInput);
            base.CallConfirmButtonPressed();
        }

        private string CurrentNameInput => nameInputField.GetText();
        private string CurrentSurnameInput => surnameInputField.GetText();
        private string CurrentNicknameInput => nicknameInputField.GetText();

        private bool IsNameCorrect() => !nameInputField.isActiveAndEnabled || nameInputField.IsInputValidated();
        private bool IsSurnameCorrect() => !surnameInputField.isActiveAndEnabled || surnameInputField.IsInputValidated();
        private bool IsNicknameCorrect() => !nicknameInputField.isActiveAndEnabled || nicknameInputField.IsInputValidated();
    }
}
