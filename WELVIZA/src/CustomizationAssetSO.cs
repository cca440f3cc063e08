/*
 * Describes one customization item: the skeleton, gender and slot it applies to, its Spine skin
 * name, and its unlock data. OpenAsset hands the opening to the linked CustomizationSO and, for an
 * item of the SO's current gender opened without equipping, also adds the skin to the stash. In
 * the editor, validation fills a missing CustomizationSO reference by searching the assets, and a
 * missing skeleton from that SO.
 */
using Spine.Unity;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;
using SolroLix.Helpers;

[CreateAssetMenu(menuName = "GameAssets/CustomizationAsset", fileName = "CustomizationAssetSO", order = 81)]
public class CustomizationAssetSO : GameAssetPrototype, IHasSkeletonDataAsset
{
    /// <summary>
    /// Also exposed as IHasSkeletonDataAsset.SkeletonDataAsset through the explicit implementation
    /// below.
    /// </summary>
    [field: SerializeField] public SkeletonDataAsset Skeleton { get; private set; }
    [field: SerializeField] public Gender Gender { get; private set; }
    [field: SerializeField] public CustomizationManager.SlotName Slot { get; private set; }
    /// <summary>
    /// Spine skin name; the dressing room passes it to Equip and compares it with the selected skin
    /// of each slot.
    /// </summary>
    [field: SerializeField, SpineSkin] public string CustomizationAsset { get; private set; }
    [SerializeField] private CustomizationSO _customizationSo;
    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset { get => Skeleton; }

    [field: SerializeField] public bool IsOpen { get; private set; }
    [field:SerializeField, Min(0f)] public int Cost { get; private set; }
    [field: SerializeField ,Min(0f)] public int LevelToUnlock { get; private set; }

    /// <summary>
    /// Sets only the skeleton, gender and slot; the skin name, cost, level and open state keep
    /// their serialized values.
    /// </summary>
    public void InitFields(
        SkeletonDataAsset skeleton, 
        Gender gender, 
        CustomizationManager.SlotName slot)
    {
        Skeleton = skeleton;
        Gender = gender;
        Slot = slot;
    }

    public void OpenAsset(bool equip)
    {
        _customizationSo.OpenAsset(this, equip);

        // Example: if the genders match and equip is false, the skin is stashed; if equip is true,
        // only OpenAsset runs.
        if (_customizationSo.gender == Gender && !equip)
        {
            _customizationSo.AddClothToStash(CustomizationAsset);
        }
    }
    
    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        // This runs before the skeleton fallback below, which reads from _customizationSo.
        if (_customizationSo.IsNullOrDefault()) 
        {
            _customizationSo = AssetsEditorUtility.FindAndLoadAsset<CustomizationSO>();
        }

        if (Skeleton.IsNullOrDefault()) 
        {
            Skeleton = _customizationSo.skeleton;
        }
    }
}
