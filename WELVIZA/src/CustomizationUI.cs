/*
 * A UI Customization that takes its Skeleton from a SkeletonGraphic and whose Start only calls
 * ReloadSkin, without the base Start.
 */
using Spine.Unity;
using UnityEngine;


public class CustomizationUI : Customization
{
    [SerializeField] private SkeletonGraphic skeletonGraphic;

    protected override void Start()
    {
        ReloadSkin();
    }

    protected override void SetSkeleton()
    {
        Skeleton = skeletonGraphic.Skeleton;
    }
}
