/*
 * Holds the epoch prototypes that EpochManager turns into controllers, with helpers to refill or
 * extend the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Architecture.Addressables;
using WELVIZA.QuestSystem;

namespace WELVIZA.Epochs
{
    [CreateAssetMenu(fileName = "EpochReferencesSO", menuName = "ReferencesCollection/EpochReferencesSO")]
    public class EpochReferencesSO : ScriptableObject
    {
        [SerializeField] private EpochPrototype[] _prototypes;

        public EpochPrototype[] Prototypes => _prototypes;

        public void FillReferences()
        {
            // Replaces the list with every EpochPrototype asset the editor utility finds, then
            // marks this asset dirty and saves it.
            _prototypes = AssetsEditorUtility.FindAndLoadAssets<EpochPrototype>().ToArray();
            AssetsEditorUtility.DirtyAndSave(this);
        }

        public void AddEpoch(EpochPrototype prototype)
        {
            // Arrays cannot grow, so the list is copied, extended and turned back into a new
            // array.
            List<EpochPrototype> prototypes = _prototypes.ToList();

            prototypes.Add(prototype);
            _prototypes = prototypes.ToArray();
        }
    }
}
