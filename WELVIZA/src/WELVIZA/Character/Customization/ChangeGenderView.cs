/*
 * Gender step: on activation it reapplies the gender already stored in the shared CustomizationSO,
 * and SelectGender writes a new choice back. The int overload casts straight to Gender.
 */
using UnityEngine;
using SolroLix.Helpers;

namespace WELVIZA.Character.Customization
{
    public class ChangeGenderView : CharacterCustomizationView
    {
        private CustomizationSO _customization;

        protected override void Activate()
        {
            _customization = SingletonMonoBehaviour<CustomizationManager>.Instance.CustomizationSO;
            SelectGender(_customization.gender);

            SetConfirmButtonActive(true);
            SetBackButtonActive(true);
        }

        public void SelectGender(int gender)
        {
            SelectGender((Gender)gender);
        }

        public void SelectGender(Gender gender)
        {
            _customization.SetGender(gender,true);
        }
    }
}
