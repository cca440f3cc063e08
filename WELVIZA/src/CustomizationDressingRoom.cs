/*
 * A dressing-room window that previews skins live and reverts them on exit unless they were
 * accepted. On enable it copies the current skin into equippedSkin and selectedSkin. Start wires
 * Accept to copy the current skin into equippedSkin again, and Exit to re-equip that copy and
 * close. Each slot toggle rebuilds the content panel with one toggle per open asset for that slot,
 * and turning one of those on equips it at once through CustomizationData.Equip and records it in
 * selectedSkin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;
using SolroLix.Helpers;
using WELVIZA.Windows;

public class CustomizationDressingRoom : BaseWindow
{
    [field: SerializeField] public Toggle ClothButton { get; private set; }
    [field: SerializeField] public Toggle EyeButton { get; private set; }
    [field: SerializeField] public Toggle HairButton { get; private set; }
    [field: SerializeField] public Transform ContentPanel { get; private set; }

    /// <summary>
    /// The copy that Exit restores; only Accept or a new OnEnable replaces it.
    /// </summary>
    [SerializeField] SerializedDictionary<CustomizationManager.SlotName, string> equippedSkin;
    /// <summary>
    /// The latest choice per slot, used to pre-select the matching button when a slot's list is
    /// rebuilt.
    /// </summary>
    [SerializeField] SerializedDictionary<CustomizationManager.SlotName, string> selectedSkin;

    [field: SerializeField] public GameObject CustomizationButtonInstance { get; private set; }
    [field: SerializeField] public CustomizationSO CustomizationData { get; private set; }
    [field: SerializeField] public ToggleGroup ToggleGroup { get; private set; }
    [field: SerializeField] public Button AcceptButton { get; private set; }
    [field: SerializeField] public Button ExitButton { get; private set; }
   
    protected override void OnEnable()
    {
        base.OnEnable();
        // Keeps an SO assigned in the inspector and falls back to the manager's SO only when none
        // is set.
        if (CustomizationData is null)
        {
            CustomizationData = CustomizationManager.Instance.CustomizationSO;
        }

        // Runs on every enable, so reopening the window starts from the skin currently worn.
        LoadEquippedSkin();
    }

    public void Start()
    {
        // Start runs only once per component, so these listeners are added once even if the window
        // is enabled many times.
        InitButtons();
        InitSlotSelectors();
    }

    private void LoadEquippedSkin()
    {
        
        equippedSkin = new SerializedDictionary<CustomizationManager.SlotName, string>()
        {
            {CustomizationManager.SlotName.Base, CustomizationData.GetCurrentSkinData().BaseSkin},
            {CustomizationManager.SlotName.Cloth, CustomizationData.GetCurrentSkinData().Cloth},
            {CustomizationManager.SlotName.Eyes, CustomizationData.GetCurrentSkinData().Eyes},
            {CustomizationManager.SlotName.Hair, CustomizationData.GetCurrentSkinData().Hair},

        };
        selectedSkin = new SerializedDictionary<CustomizationManager.SlotName, string>()
        {
            {CustomizationManager.SlotName.Base, CustomizationData.GetCurrentSkinData().BaseSkin},
            {CustomizationManager.SlotName.Cloth, CustomizationData.GetCurrentSkinData().Cloth},
            {CustomizationManager.SlotName.Eyes, CustomizationData.GetCurrentSkinData().Eyes},
            {CustomizationManager.SlotName.Hair, CustomizationData.GetCurrentSkinData().Hair},



        };
        
    }

    private void SaveEquippedSkin()
    {
        equippedSkin = new SerializedDictionary<CustomizationManager.SlotName, string>()
        {
            {CustomizationManager.SlotName.Base, CustomizationData.GetCurrentSkinData().BaseSkin},
            {CustomizationManager.SlotName.Cloth, CustomizationData.GetCurrentSkinData().Cloth},
            {CustomizationManager.SlotName.Eyes, CustomizationData.GetCurrentSkinData().Eyes},
            {CustomizationManager.SlotName.Hair, CustomizationData.GetCurrentSkinData().Hair},

        };
    }

    private void EquipSkin()
    {
        // Base is included, so Exit restores all four slots, each through Equip.
        foreach (var (slot, path) in equippedSkin)
        {
            SelectSkinAsset(slot, path);
            
        }
    }
    
    
    
    private void InitButtons()
    {
        AcceptButton.onClick.AddListener(() =>
        {
            // Accept only takes a copy, because selecting an asset has already applied the skin.
            SaveEquippedSkin();
        });
        ExitButton.onClick.AddListener(() =>
        {
            EquipSkin();
            Close();
        });
    }
    
    
    public void InitSlotSelectors()
    {
        // The value argument is ignored, and isOn is checked, so only the toggle being turned on
        // rebuilds the list.
        ClothButton.onValueChanged.AddListener((a) =>
        {
            if (ClothButton.isOn)
                InitSelectorButtons(CustomizationManager.SlotName.Cloth);
        });
        EyeButton.onValueChanged.AddListener((a) =>
        {
            if (EyeButton.isOn)
               InitSelectorButtons(CustomizationManager.SlotName.Eyes);
        });
        
        HairButton.onValueChanged.AddListener((a) =>
        {
            if (HairButton.isOn)
                InitSelectorButtons(CustomizationManager.SlotName.Hair);
        });
        ResetToggles();
    }

    /// <summary>
    /// Turning every toggle off and then Cloth on makes Cloth fire a change event with isOn true
    /// even if it was on already, so the cloth list is always built at start.
    /// </summary>
    public void ResetToggles()
    {
        ClothButton.isOn = false;
        EyeButton.isOn = false;
        HairButton.isOn = false;
        ClothButton.isOn = true;
        
    }

    public void InitSelectorButtons(CustomizationManager.SlotName slot)
    {
        // Destroy takes effect at the end of the frame, so the old buttons still exist while the
        // new ones are created below.
        foreach (Transform child in ContentPanel)
        {
           Destroy(child.gameObject); 
        }

        List<CustomizationAssetSO> assets = CustomizationData.GetOpenAssets(slot);
        foreach (var item in assets)
        {
            GameObject instance = Instantiate(CustomizationButtonInstance, ContentPanel);
            instance.name = item.AssetName;
            if (!item.Sprite.IsNullOrDefault())
            {
                // The button prefab needs a child named "cloth_icon_item"; when the asset has no
                // sprite, the prefab's icon is kept.
                instance.transform.Find("cloth_icon_item").GetComponent<Image>().sprite = item.Sprite;
            }
            var toggle = instance.GetComponent<Toggle>();
            toggle.group = ToggleGroup;
            // The listener is added before isOn is set below, so pre-selecting the current skin
            // also calls SelectSkinAsset and equips it again.
            toggle.onValueChanged.AddListener((a) =>
            {
                if(toggle.isOn)
                    SelectSkinAsset(item.Slot, item.CustomizationAsset); 
                
            });
            // The indexer needs the slot as a key; LoadEquippedSkin fills in all four slots.
            if (item.CustomizationAsset == selectedSkin[slot])
                toggle.isOn = true;
        }
    }

    /// <summary>
    /// Applies the skin at once and records the choice; equippedSkin is left unchanged so that Exit
    /// can revert it.
    /// </summary>
    public void SelectSkinAsset(CustomizationManager.SlotName slot, string assetPath)
    {
        CustomizationData.Equip(slot, assetPath);
        selectedSkin[slot] = assetPath;
    }
}
