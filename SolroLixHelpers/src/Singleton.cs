using UnityEngine;

namespace SolroLix.Helpers
{
    /// <summary>
    /// Singleton Pattern for MonoBehaviour.
    /// Only Awake() and DestroyDuplicate() methods can be overridden.
    /// </summary>
    /// <typeparam name="T"> relevant MonoBehaviour class </typeparam>
    public class SingletonMonoBehaviour<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        /// <summary>
        /// Unity's == is overloaded, so a destroyed component compares equal to null here and the
        /// next Awake replaces it.
        /// </summary>
        public static T Instance { get; protected set; }

        protected virtual void Awake()
        {
            if (Instance == null)
            {
                // The first T to wake is kept; a later one is the duplicate.
                Instance = this as T;
            }
            else if (Instance == this)
            {
                return;
            }
            else
            {
                DestroyDuplicate();
            }
        }

        protected virtual void DestroyDuplicate()
        {
            // Destroys only this component, leaving its GameObject alive.
            Destroy(this);
        }
    }

    /// <summary>
    /// Singleton pattern for pure old classes.
    /// </summary>
    /// <typeparam name="T"> Instance class type </typeparam>
    public abstract class Singleton<T> where T : class, new()
    {
        public static T Instance { get; protected set; }

        protected Singleton()
        {
            if (Instance == null)
            {
                // If this is not a T, a second object is constructed, re-entering this constructor
                // with Instance still null.
                Instance = this as T ?? new T();
            }
            else if (Instance == this)
            {
                return;
            }
            else
            {
                DestroyDuplicate();
            }
        }

        protected abstract void DestroyDuplicate();
    }
}
