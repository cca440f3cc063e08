/*
 * Keeps a Spine skeleton's skin in step with the shared CustomizationSO. On enable it takes the SO
 * from CustomizationManager, subscribes to its UpdateCharacterSkin event and caches the skeleton;
 * on Start it applies the current skin once. Subclasses can override SetSkeleton to use a
 * different skeleton.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class Customization : MonoBehaviour
{
    [SerializeField] protected CustomizationSO skinData;
    [SerializeField] private SkeletonAnimation skeletonAnimation;
    
    protected Skeleton Skeleton;
    
    protected void OnEnable()
    {
        // Replaces the inspector value, so CustomizationManager.Instance must exist before this
        // component is enabled.
        skinData = CustomizationManager.Instance.CustomizationSO;
        skinData.UpdateCharacterSkin += UpdateCharacterSkin;
        SetSkeleton();
    }

    protected virtual void Start()
    {
        ReloadSkin();
    }

    protected void OnDisable() 
    {
        skinData.UpdateCharacterSkin -= UpdateCharacterSkin;
    }

    public void ReloadSkin()
    {
        UpdateCharacterSkin();
    }
    
    protected void UpdateCharacterSkin()
    {
        Skeleton.SetSkin(skinData.GetSkin());
        // Resetting the slots to the setup pose makes the new skin's attachments show at once.
        Skeleton.SetSlotsToSetupPose();
    }

    protected virtual void SetSkeleton()
    {
        Skeleton = skeletonAnimation.Skeleton;
    }
}
