/*
 * Two sound effect kinds: amplification and attenuation.
 */
using UnityEngine;

namespace WELVIZA.Sounds
{
    public enum SoundEffectType 
    {
        Amplification,
        Attenuation,
    }
}
