/*
 * Caches the ColliderAim components under this object at Awake and clears the _selected flag on
 * all of them in DeselectAll.
 */
using UnityEngine;

namespace WELVIZA.Minigames.EggCatching
{
    public class Slots : MonoBehaviour
    {
        private ColliderAim[] _colliderAims;
        private void Awake()
        {
            _colliderAims = GetComponentsInChildren<ColliderAim>();
        }

        public void DeselectAll()
        {
            foreach (var collider in _colliderAims)
            {
                collider._selected = false;
            }
        }
    }
}
