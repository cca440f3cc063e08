/*
 * Two mini-game modes, sequence and independent; sequence is zero.
 */
using UnityEngine;

namespace WELVIZA.Minigames.RightChoice
{
    public enum RightChoiceMiniGameType
    {
        sequence,
        independent,
    }
}
