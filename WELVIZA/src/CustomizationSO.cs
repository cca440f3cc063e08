/*
 * Keeps a character's customization: which skin paths are open in each slot, and which are
 * equipped for each epoch, backed by a save-data controller. Data lazily builds the controller and
 * copies every saved epoch record into SelectedSkin, so records loaded or created here are the
 * same objects in the dictionary and the saved list, and edits made through GetCurrentSkinData
 * reach the saved list. GetOpenAssets(bool) rebuilds the per-slot lists from saved open records of
 * the current gender. Equip, SetChanges and the stash methods change the current epoch's record,
 * and SaveSkinChanges writes it and raises UpdateCharacterSkin. GetSkin merges the four equipped
 * skins for rendering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using WELVIZA.Architecture;
using WELVIZA.Preservation;
using SolroLix.Extensions;

public class CustomizationSO : ScriptableObject, IHasSkeletonDataAsset
{
    public SkeletonDataAsset skeleton;

    [field: SerializeField, SpineSkin()]
    public List<string> BaseSkin { get; private set; }
    [field: SerializeField, SpineSkin()]
    public List<string> Hair { get; private set; }
    [field: SerializeField, SpineSkin()]
    public List<string> Eyes { get; private set; }
    [field: SerializeField, SpineSkin()]
    public List<string> Cloth { get; private set; }

    [field: SerializeField]
    public List<CustomizationAssetSO> Assets { get; private set; }

    /// <summary>
    /// Because the dictionary is serialized, entries can exist before loading. TryInitializeData
    /// overwrites any entry that has a saved record for the same epoch. An entry with no saved
    /// record is still returned by GetCurrentSkinData, but SaveSkinChanges never writes it.
    /// </summary>
    [field: SerializeField]
    // Key: EpochId, Value: skin data
    public SerializedDictionary<int, EpochCustomizationData> SelectedSkin { get; private set; }

    /// <summary>
    /// Not serialized, so it starts at 0 and has to be set through SelectEpoch to address another
    /// epoch's record.
    /// </summary>
    [NonSerialized]
    public int SelectedEpochId;
    /// <summary>
    /// Reading this triggers the lazy save-data setup through Data.
    /// </summary>
    public Gender gender => Data.Gender;
    /// <summary>
    /// Raised only by SaveSkinChanges, after saving, and only when the current epoch has a saved
    /// record.
    /// </summary>
    public UnityAction UpdateCharacterSkin;

    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset => skeleton;

    #region SavingSkin

    /// <summary>
    /// Not serialized, so it is empty until the first access through Data, GetSkin or
    /// TryInitializeData builds it.
    /// </summary>
    [NonSerialized]
    private SaveDataController<CustomizationSaveData> _data;
    public CustomizationSaveData Data
    {
        get
        {
            TryInitializeData();
            return _data.GetData();
        }
    }

    /// <summary>
    /// Does work only while the controller is empty: it builds the controller, passing
    /// CreateDefaultData, and mirrors each saved epoch record into SelectedSkin.
    /// </summary>
    private void TryInitializeData()
    {
        if (_data.IsNullOrDefault())
        {
            _data = new SaveDataController<CustomizationSaveData>(CustomizationSaveData.UniqId, CreateDefaultData);
            foreach (EpochCustomizationData data in _data.GetData().epochSelectedCustomization)
            {
                AddSkinToDictionary(data);
            }
        }
    }

    /// <summary>
    /// A later record replaces an earlier one with the same EpochId, so the last duplicate in the
    /// saved list wins.
    /// </summary>
    private void AddSkinToDictionary(EpochCustomizationData data)
    {
        if (SelectedSkin.ContainsKey(data.EpochId))
        {
            SelectedSkin[data.EpochId] = data;
        }
        else
        {
            SelectedSkin.Add(data.EpochId, data);
        }
    }

    private static CustomizationSaveData CreateDefaultData()
    {
        return new CustomizationSaveData();
    }
    
    [Serializable]
    public class CustomizationData
    {
        public int ID;
        public string path;
        public int status;
        public int gender;
        public int slot;
    }
    
    [Serializable]
    public class EpochCustomizationData
    {
        public int EpochId;
        public string Hair;
        public string Eyes;
        public string Cloth;
        public string BaseSkin;
        public string ClothStashed;
    }
    
    [Serializable]
    public class CustomizationSaveData : SolroLix.Preservation.IUniqueUnit
    {
        public List<EpochCustomizationData> epochSelectedCustomization = new List<EpochCustomizationData>();
        public List<CustomizationData> openAssets = new List<CustomizationData>();
        public Gender Gender;
        public int Id => UniqId;
        /// <summary>
        /// Animator.StringToHash of the type name, so the id is the same on every run and for every
        /// instance.
        /// </summary>
        public static int UniqId => Animator.StringToHash(nameof(CustomizationSaveData));
    }

    #endregion

    #region FindAssets
    
    public void FindAllCustomizationAssets()
    {
        // Replaces the whole list with every CustomizationAssetSO the editor utility finds, then
        // marks this asset dirty and saves it so the list persists.
        Assets = AssetsEditorUtility.FindAndLoadAssets<CustomizationAssetSO>().ToList();
        AssetsEditorUtility.DirtyAndSave(this);
    }

    #endregion

    #region Setting

    public void SetGender(Gender gen, bool needClear = false)
    {
        // The gender is set first so that GetOpenAssets filters open records by the new gender.
        // With needClear, the earlier paths and all epoch skins are dropped before the rebuild.
        Data.Gender = gen;
        GetOpenAssets(needClear);
        _data.SaveData();
    }

    public void SelectEpoch(int id)
    {
        // The master epoch shares record 0, which AddEpochSkin also uses as the template for new
        // epochs.
        SelectedEpochId = id == QuestManager.MASTER_EPOCH_ID ? 0 : id;
        // Creates the epoch's record if it is missing, before SaveSkinChanges tries to write it.
        GetCurrentSkinData();
        SaveSkinChanges();
    }
    
    #endregion

    #region Assets

    public EpochCustomizationData GetCurrentSkinData()
    {
        // AddEpochSkin finds a missing record in the saved list, or adds one, and puts it into
        // SelectedSkin, so the indexer below finds the key.
        if (!SelectedSkin.ContainsKey(SelectedEpochId))
        {
            AddEpochSkin();
        }

        return SelectedSkin[SelectedEpochId];
    }
    
    
    
    public Spine.Skin GetSkin()
    {
        TryInitializeData();
        EpochCustomizationData epochData = GetCurrentSkinData();
        
        // Skins are added onto a new skin in the order base, eyes, hair, cloth, so the stored
        // records and skeleton skins stay unchanged.
        Spine.Skin skin = new Spine.Skin("character-base");
        skin.AddSkin(skeleton.GetSkeletonData(true).FindSkin(epochData.BaseSkin));
        skin.AddSkin(skeleton.GetSkeletonData(true).FindSkin(epochData.Eyes));
        skin.AddSkin(skeleton.GetSkeletonData(true).FindSkin(epochData.Hair));
        skin.AddSkin(skeleton.GetSkeletonData(true).FindSkin(epochData.Cloth));
        return skin;
    }

    /// <summary>
    /// Maps each open path of the slot, in list order, to the first asset whose CustomizationAsset
    /// equals it. First throws if no asset in Assets matches a path.
    /// </summary>
    public List<CustomizationAssetSO> GetOpenAssets(CustomizationManager.SlotName slot)
    {
        List<CustomizationAssetSO> result = new List<CustomizationAssetSO>();
        
        switch (slot)
        {
            case CustomizationManager.SlotName.Hair:
                result.AddRange(Hair.Select(item => Assets.First(assetSo => assetSo.CustomizationAsset == item)));
                break;
            case CustomizationManager.SlotName.Eyes:
                result.AddRange(Eyes.Select(item => Assets.First(assetSo => assetSo.CustomizationAsset == item)));
                break;
            case CustomizationManager.SlotName.Cloth:
                result.AddRange(Cloth.Select(item => Assets.First(assetSo => assetSo.CustomizationAsset == item)));
                break;
            case CustomizationManager.SlotName.Base:
                result.AddRange(BaseSkin.Select(item => Assets.First(assetSo => assetSo.CustomizationAsset == item)));
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(slot), slot, null);
        }
        
        return result;
    }
    
    public void GetOpenAssets(bool needClear)
    {
        // Every asset gets a saved record first, so assets newly added to Assets are known before
        // the lists are rebuilt.
        CheckAssets();
        if (needClear)
        {
            // Clearing also drops SelectedSkin and the saved epoch records. The GetCurrentSkinData
            // call below then builds the current epoch from the first path of each slot list, so
            // each list must hold at least one path, as First throws on an empty list.
            ClearCollection();
        }
        LoadAssets();
        GetCurrentSkinData();
        _data.SaveData();
    }

    private void ClearCollection()
    {
        // The saved openAssets are kept, so unlocked items and their status survive a clear.
        Hair.Clear();
        Eyes.Clear();
        Cloth.Clear();
        BaseSkin.Clear();
        SelectedSkin.Clear();
        Data.epochSelectedCustomization.Clear();
    }

    private void CheckAssets()
    {
        foreach (CustomizationAssetSO asset in Assets)
        {
            InitAsset(asset);
        }
    }

    private CustomizationData InitAsset(CustomizationAssetSO asset)
    {
        // An existing record is returned as saved, so a later change to the asset's IsOpen does
        // not touch its status.
        CustomizationData assetData =
            Data.openAssets.FirstOrDefault(i => asset.Id == i.ID);
        if (assetData != null)
        {
            return assetData;
        }

        // A new record takes its status from IsOpen (1 open, 0 closed) and stores gender and slot
        // as ints for the filters in AddOpenAssetToCollection.
        assetData = new CustomizationData()
        {
            ID = asset.Id,
            status = (asset.IsOpen ? 1 : 0),
            path = asset.CustomizationAsset,
            gender = (int)asset.Gender,
            slot = ((int) asset.Slot)
        };
        
        Data.openAssets.Add(assetData);
        _data.SaveData();

        return assetData;
    }

    private void LoadAssets()
    {
        // Only status 1 counts as open; AddOpenAssetToCollection then drops other genders and
        // duplicates.
        foreach (CustomizationData customization in Data.openAssets.Where(item => item.status == 1))
        {
            AddOpenAssetToCollection(customization);
        }
    }

    private void AddOpenAssetToCollection(CustomizationData data, bool equip = false)
    {
        // Records of the other gender are skipped, and so is any equip request for them.
        if (data.gender != (int)gender)
        {
            return;
        }

        switch (data.slot)
        {
            // A path already in the list returns before the equip step, so opening an already
            // listed asset with equip set leaves the current skin as it is.
            case (int)CustomizationManager.SlotName.Hair:
                if (Hair.Contains(data.path))
                {
                    return;
                }
                Hair.Add(data.path);
                break;
            case (int)CustomizationManager.SlotName.Eyes:
                if (Eyes.Contains(data.path))
                {
                    return;
                }
                Eyes.Add(data.path);
                break;
            case (int)CustomizationManager.SlotName.Cloth:
                if (Cloth.Contains(data.path))
                {
                    return;
                }
                Cloth.Add(data.path);
                break;
            case (int)CustomizationManager.SlotName.Base:
                if (BaseSkin.Contains(data.path))
                {
                    return;
                }

                BaseSkin.Add(data.path);
                break;
        }

        // A slot value outside the four cases adds nothing to any list, and Equip then throws for
        // it.
        if (equip)
        {
            Equip((CustomizationManager.SlotName)data.slot, data.path);
        }
    }

    public void Equip(CustomizationManager.SlotName slot, string assetPath)
    {
        // The record is changed in place; SaveSkinChanges then writes it into the saved list and
        // notifies listeners.
        EpochCustomizationData epochData = GetCurrentSkinData();
        switch (slot)
        {
            case CustomizationManager.SlotName.Hair:
                epochData.Hair = assetPath;
                break;
            case CustomizationManager.SlotName.Eyes:
                epochData.Eyes = assetPath;
                break;
            case CustomizationManager.SlotName.Cloth:
                epochData.Cloth = assetPath;
                break;
            case CustomizationManager.SlotName.Base:
                epochData.BaseSkin = assetPath;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(slot), slot, null);
        }
        SaveSkinChanges();
    }

    public void AddClothToStash(string path)
    {
        EpochCustomizationData epochData = GetCurrentSkinData();
        // Nothing is saved or raised here; the stash reaches storage only with a later save of
        // this data.
        epochData.ClothStashed = path;
    }

    public void EquipStashedCloth()
    {
        EpochCustomizationData epochData = GetCurrentSkinData();
        
        // An empty stash leaves the cloth unchanged. Otherwise the stashed path is worn and the
        // stash emptied, so a second call does nothing.
        if (string.IsNullOrEmpty(epochData.ClothStashed))
        {
            return;
        }

        epochData.Cloth = epochData.ClothStashed;
        epochData.ClothStashed = string.Empty;
        SaveSkinChanges();
    }

    public void SaveSkinChanges()
    {
        // Only epochs already in the saved list are written; for any other epoch nothing is saved
        // and UpdateCharacterSkin is not raised.
        EpochCustomizationData currentEpochData = Data.epochSelectedCustomization.FirstOrDefault(i => i.EpochId == SelectedEpochId);
        if (currentEpochData == null)
        {
            return;
        }

        int currentEpochIdIndex = Data.epochSelectedCustomization.IndexOf(currentEpochData);
        // The list slot takes the dictionary's record, so afterwards both hold the same object.
        Data.epochSelectedCustomization[currentEpochIdIndex] = GetCurrentSkinData();

        _data.SaveData();

        UpdateCharacterSkin?.Invoke();
    }

    public void OpenAsset(CustomizationAssetSO asset, bool equip)
    {
        CustomizationData assetData = InitAsset(asset);
        // Status is set to 1 even for a record saved as closed, and the save below keeps that.
        assetData.status = 1;
        
        AddOpenAssetToCollection(assetData, equip);
        
        _data.SaveData();
    }

    public int GetCurrentIndex(CustomizationManager.SlotName slotName)
    {
        // IndexOf gives -1 when the equipped path is not in that slot's open list.
        int index;
        switch (slotName)
        {
            case CustomizationManager.SlotName.Hair: 
                index = Hair.IndexOf(GetCurrentSkinData().Hair);
                break;
            case CustomizationManager.SlotName.Eyes: 
                index = Eyes.IndexOf(GetCurrentSkinData().Eyes);
                break;
            case CustomizationManager.SlotName.Cloth: 
                index = Cloth.IndexOf(GetCurrentSkinData().Cloth);
                break;
            case CustomizationManager.SlotName.Base: 
                index = BaseSkin.IndexOf(GetCurrentSkinData().BaseSkin);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(slotName), slotName, null);
        }

        return index;
    }

    public void SetChanges(CustomizationManager.SlotName slotName, int idx)
    {
        // The index is wrapped into the list, so callers can step with the current index plus or
        // minus 1. With 3 hair paths, 3 selects index 0 and -1 selects index 2.
        var path = slotName switch
        {
            CustomizationManager.SlotName.Hair => Hair[WrapIndex(idx, Hair)],
            CustomizationManager.SlotName.Eyes => Eyes[WrapIndex(idx, Eyes)],
            CustomizationManager.SlotName.Cloth => Cloth[WrapIndex(idx, Cloth)],
            CustomizationManager.SlotName.Base => BaseSkin[WrapIndex(idx, BaseSkin)],
            _ => throw new ArgumentOutOfRangeException(nameof(slotName), slotName, null),
        };
        
        Equip(slotName, path);
    }
    
    /// <summary>
    /// An empty list returns the value as it is, so the caller's indexer throws instead of
    /// looping forever.
    /// </summary>
    private static int WrapIndex(int value, IEnumerable<string> array)
    {
        if (!array.Any()) return value;
        // Repeatedly subtracts or adds the count: 7 with 3 items gives 4 and then 1; -4 gives -1
        // and then 2.
        while (value >= array.Count())
        {
            value -= array.Count();
        }

        while (value < 0)
        {
            value += array.Count();
        }

        return value;
    }

    #endregion

    private void AddEpochSkin()
    {
        // SingleOrDefault throws if the saved list holds two records for this epoch.
        var saveData = Data.epochSelectedCustomization.SingleOrDefault(i => i.EpochId == SelectedEpochId);

        if (saveData == null)
        {
            var epochSkinData = new EpochCustomizationData();
            epochSkinData.EpochId = SelectedEpochId;
            
            // Epoch 0 serves as the template, so new epochs start with the look chosen there.
            // Without it, the first open path of each slot is used, which throws on an empty list.
            if (SelectedSkin.ContainsKey(0))
            {
                epochSkinData.BaseSkin = SelectedSkin[0].BaseSkin;
                epochSkinData.Eyes = SelectedSkin[0].Eyes;
                epochSkinData.Hair = SelectedSkin[0].Hair;
                epochSkinData.Cloth = SelectedSkin[0].Cloth;
            }
            else
            {
                epochSkinData.BaseSkin = BaseSkin.First();
                epochSkinData.Eyes = Eyes.First();
                epochSkinData.Hair = Hair.First();
                epochSkinData.Cloth = Cloth.First();
            }

            // The stash is never copied from the template, so each new epoch starts with an empty
            // stash.
            epochSkinData.ClothStashed = string.Empty;
            
            Data.epochSelectedCustomization.Add(epochSkinData);
            saveData = epochSkinData;
        }

        // The record goes into SelectedSkin before SaveSkinChanges, which calls GetCurrentSkinData
        // again; without this entry that call would land back here.
        AddSkinToDictionary(saveData);
        
        SaveSkinChanges();
         
    }
}
