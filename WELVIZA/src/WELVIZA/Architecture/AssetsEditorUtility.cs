/*
 * Editor asset helpers whose every method throws an Exception here, so SaveChanges in
 * BaseMonoBehaviour and BaseScriptableObject, which calls DirtyAndSave, throws when invoked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Architecture
{
    public static class AssetsEditorUtility
    {
        public static T FindAndLoadAsset<T>() where T : UnityEngine.Object
        {
            throw new Exception("Not used outside Editor");
        }

        public static IEnumerable<T> FindAndLoadAssets<T>() where T : UnityEngine.Object
        {
            throw new Exception("Not used outside Editor");
        }

        public static void DirtyAndSave(UnityEngine.Object obj)
        {
            throw new Exception("Not used outside Editor");
        }
    }
}
