/*
 * Customization step where the player cycles eyes, hair and clothing with previous and next
 * buttons, or uses a random button that shifts every slot at once. On first activation it clones a
 * hidden template panel for each SlotNames entry and wires its buttons to ChangeItem. ChangeItem
 * writes the new index into the shared CustomizationSO taken from the CustomizationManager
 * singleton. Any clothing change raises OnClothChanged, which AdmireAnimation uses to play its
 * admire clip. Confirm and back drop the CustomizationSO reference and destroy whatever _instances
 * holds.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Character.Customization
{
    public class ChangeAppearanceView : CharacterCustomizationView
    {
        [SerializeField] private GameObject _prefab;
        [SerializeField] private readonly List<GameObject> _instances = new List<GameObject>();

        [FormerlySerializedAs("randomAppearanceButton")] [SerializeField]
        private Button _randomAppearanceButton;

        private CustomizationSO _customization;

        /// <summary>
        /// The keys decide which slots get a panel and which are randomized; the values are the
        /// labels shown on each panel.
        /// </summary>
        private static readonly Dictionary<CustomizationManager.SlotName, string> SlotNames =
            new Dictionary<CustomizationManager.SlotName, string>()
            {
                { CustomizationManager.SlotName.Eyes, "Глаза" },
                { CustomizationManager.SlotName.Hair, "Волосы" },
                { CustomizationManager.SlotName.Cloth, "Одежда" },
            };

        public UnityAction OnClothChanged;

        private bool _wasActivated;

        public override void Initialize(PlayerProfile playerData)
        {
            base.Initialize(playerData);
            // The template stays hidden; only its clones, created beside it under the same parent,
            // are shown.
            _prefab.SetActive(false);
        }

        protected override void Activate()
        {
            _customization = SingletonMonoBehaviour<CustomizationManager>.Instance.CustomizationSO;
            // Panels are built only once per view lifetime. The confirm and back listeners are
            // added on every activation because the base class removes them on confirm or back.
            if (!_wasActivated)
            {
                foreach (var slot in SlotNames)
                {
                    var instance = Instantiate(_prefab, _prefab.transform.parent);
                    instance.SetActive(true);
                    SetUpPropertyPanel(instance, slot.Key);
                }
            }

            SetConfirmButtonActive(true);
            SetBackButtonActive(true);
            _randomAppearanceButton.AddOnButtonClickSafe(SetRandomAppearance);
            _wasActivated = true;
        }

        private void SetUpPropertyPanel(GameObject panel, CustomizationManager.SlotName slot)
        {
            // Children are found by fixed object names. If a panel lacks one, FirstOrDefault
            // returns null and the next line throws.
            var text = panel.GetComponentsInChildren<TMP_Text>().FirstOrDefault(g => g.name.Equals("param_name_txt"));
            text.text = SlotNames[slot];

            var button = panel.GetComponentsInChildren<Button>().FirstOrDefault(g => g.name.Equals("choice_next_btn"));
            button.onClick.AddListener(() => { CallNextItem(slot); });

            button = panel.GetComponentsInChildren<Button>().FirstOrDefault(g => g.name.Equals("choice_prev_btn"));
            button.onClick.AddListener(() => { CallPrevItem(slot); });
        }

        private void CallNextItem(CustomizationManager.SlotName slot)
        {
            ChangeItem(slot, 1);
        }

        private void CallPrevItem(CustomizationManager.SlotName slot)
        {
            ChangeItem(slot, -1);
        }

        /// <summary>
        /// step is +1 or -1 from the current index; range handling for the slot is left
        /// to SetChanges.
        /// </summary>
        private void ChangeItem(CustomizationManager.SlotName slot, int step)
        {
            _customization.SetChanges(slot, _customization.GetCurrentIndex(slot) + step);
            if (slot == CustomizationManager.SlotName.Cloth)
            {
                CallClothChangedEvent();
            }
        }

        private void SetRandomAppearance()
        {
            foreach (var slot in SlotNames.Keys)
            {
                // Each slot moves forward by 0 to SlotNames.Count - 1 steps, which is 0, 1 or 2
                // with three slots because the int Range excludes its maximum. Keeping the index
                // in range is left to SetChanges.
                _customization.SetChanges(slot, _customization.GetCurrentIndex(slot) + Random.Range(0, SlotNames.Count));
            }
            
            // The event is raised even when the clothing slot moved by zero steps.
            CallClothChangedEvent();
        }
        
        private void CallClothChangedEvent()
        {
            OnClothChanged?.Invoke();
        }

        protected override void CallConfirmButtonPressed()
        {
            base.CallConfirmButtonPressed();
            _customization = null;
            while (_instances.Count>0)
            {
                var item = _instances[0];
                _instances.Remove(item);
                Destroy(item);
            }
        }

        protected override void CallBackButtonPressed()
        {
            base.CallBackButtonPressed();
            _customization = null;
            while (_instances.Count>0)
            {
                var item = _instances[0];
                _instances.Remove(item);
                Destroy(item);
            }
        }
    }
}
