/*
 * Serializable record of one customization entry: ID, asset path, status, gender and slot.
 */
using UnityEngine;

namespace WELVIZA.Networking.ClientData
{
    [System.Serializable]
    public class CustomizationData
    {
        public int ID;
        public string path;
        public int status;
        public int gender;
        public int slot;
    }
}
