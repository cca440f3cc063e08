/*
 * MonoBehaviour base with an empty validation hook and a SaveChanges that passes itself to
 * AssetsEditorUtility.DirtyAndSave.
 */
using UnityEngine;

namespace WELVIZA.Architecture
{
    public abstract class BaseMonoBehaviour : MonoBehaviour
    {
        protected virtual void OnEditorValidate()
        {
            
        }

        protected virtual void SaveChanges()
        {
            AssetsEditorUtility.DirtyAndSave(this);
        }
    }
}
