/*
 * Serializable pair of an audio clip and a float progress limit.
 */
using System;
using UnityEngine;

namespace WELVIZA.Minigames.Clicker
{
    [Serializable]
    public struct AudioClipStruct
    {
        public AudioClip Clip;
        public float LimitProgressValue;
    }
}
