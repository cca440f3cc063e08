/*
 * ScriptableObject base that exposes a serialized GUID string through Guid and offers
 * OnEditorValidate and SaveChanges hooks for subclasses.
 */
using System;
using UnityEngine;
using SolroLix.Extensions;

namespace WELVIZA.Architecture
{
    public abstract class BaseScriptableObject : ScriptableObject
    {
        [SerializeField] private string _guid;

        public string Guid => _guid;

        protected virtual void OnEditorValidate()
        {
            // A null or empty GUID triggers CacheGuid, which can also be run from the asset's
            // context menu.
            if (Extensions.StringExtensions.IsNullOrEmpty(_guid))
            {
                CacheGuid();
            }
        }

        [ContextMenu("Reset cached GUID")]
        private void CacheGuid()
        {
        }
                
        protected virtual void SaveChanges()
        {
            AssetsEditorUtility.DirtyAndSave(this);
        }
    }
}
