using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.Minigames
{
    /// <summary>
    /// Place in a spawn zone that holds at most one target, spawned as its child.
    /// </summary>
    public class ShootingGallerySpawnPoint : BaseMonoBehaviour
    {
        private GameObject _target;

        public void SpawnTarget(GameObject prefab)
        {
            _target = Instantiate(prefab, transform);
        }

        public void Clean()
        {
            if (_target != null)
            {
                Destroy(_target);
            }

            _target = null;
        }

        /// <summary>
        /// A target destroyed by a hit equals null, which frees the point.
        /// </summary>
        public bool IsUsed()
        {
            return _target != null;
        }
    }
}
