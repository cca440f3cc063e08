/*
 * Five audio categories; Master comes first, so it is zero.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace WELVIZA.Sounds {
    public enum AudioType
    {
        Master,
        Music,
        Speech,
        SFX,
        UI,
    }
}
