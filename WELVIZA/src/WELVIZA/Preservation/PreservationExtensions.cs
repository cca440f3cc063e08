/*
 * Static entry point to one shared IPreservationManager: the SaveData and LoadData extensions on
 * ISaveProperties forward to it, and Clear resets it.
 */
using UnityEngine;
using SolroLix.Extensions;
using SolroLix.Preservation;

namespace WELVIZA.Preservation
{
    public static class PreservationExtensions
    {
        private static IPreservationManager _manager;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnSubsystemRegistration()
        {
            CheckManager();
        }

        public static IPreservationManager GetManager()
        {
            CheckManager();
            return _manager;
        }

        public static void SaveData<T>(this ISaveProperties<T> obj)
        {
            GetManager().SaveMe(obj);
        }

        public static void LoadData<T>(this ISaveProperties<T> obj)
        {
            GetManager().LoadProperties(obj);
        }

        public static void Clear()
        {
            GetManager().Reset();
        }

        private static void CheckManager()
        {
            // Created on subsystem registration or on first use; an existing instance is kept, so
            // repeated calls reuse the same manager.
            if (_manager.IsNullOrDefault())
            {
                _manager = new CrutchPreservationManager();
            }
        }
    }
}
