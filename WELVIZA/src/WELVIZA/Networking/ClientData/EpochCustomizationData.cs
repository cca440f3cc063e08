/*
 * Serializable set of hair, eyes, cloth and base-skin strings keyed by EpochId.
 */
using UnityEngine;

namespace WELVIZA.Networking.ClientData
{
    [System.Serializable]
    public class EpochCustomizationData
    {
        public int EpochId;
        public string Hair;
        public string Eyes;
        public string Cloth;
        public string BaseSkin;
    }
}
