/*
 * Serializable pair of a reward sprite and a flag for the unlock-in-store icon.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardIcon 
{
    public Sprite Icon;

    [Tooltip("Show Unlock In Store Icon")]
    public bool ShowUnlockInStoreIcon;
}
