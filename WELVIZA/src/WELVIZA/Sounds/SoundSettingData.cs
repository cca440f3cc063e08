/*
 * Serializable save record that holds one volume entry per sound type and is identified for
 * storage by a hash of its full type name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;
// Use for the Save data
using SolroLix.Preservation;

namespace WELVIZA.Sounds
{
    [System.Serializable]
    public class SoundSettingData : IUniqueUnit
    {
        public List<SoundSaveData> SaveData = new List<SoundSaveData>();

        /// <summary>
        /// The hash comes from the namespace-qualified type name, so renaming or moving the class
        /// changes the id.
        /// </summary>
        public static int UniqId => Animator.StringToHash(typeof(SoundSettingData).ToString());
        public int Id => UniqId;

        public float GetVolumeFor(int soundType)
        {
            // Returns 0 when the list is null or holds no entry for the requested type.
            return SaveData?.FirstOrDefault(d => d.SoundType == soundType)?.Volume ?? 0;
        }

        public override string ToString()
        {
            return SaveData.GetAsString("{0}");
        }
    }

    [System.Serializable]
    public class SoundSaveData
    {
        public int SoundType;
        public float Volume;
    }
}
