/*
 * Sound categories; TopSound is set to 4, so 3 is skipped.
 */
using UnityEngine;


namespace WELVIZA.Sounds
{
    public enum SoundType
    {
        Effects,
        Background,
        Dialogue,
        TopSound = 4
    }
}
