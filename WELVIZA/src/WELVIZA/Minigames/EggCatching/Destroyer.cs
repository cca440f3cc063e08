/*
 * Destroys every object that enters its 2D trigger, first playing a copy of the optional particle
 * effect at that object's position.
 */
using UnityEngine;

namespace WELVIZA.Minigames.EggCatching
{
    [RequireComponent(typeof(Collider2D))]
    public class Destroyer : MonoBehaviour
    {
        #region FIELDS

        [SerializeField]
        private ParticleSystem destroyVFX;

        #endregion

        #region UNITY EVENTS

        private void Awake()
        {
            // Forced to a trigger in Awake, whatever the inspector says, so OnTriggerEnter2D
            // fires.
            GetComponent<Collider2D>().isTrigger = true;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (destroyVFX != null)
            {
                var vfx = Instantiate(destroyVFX, other.transform.position, Quaternion.identity);
                vfx.Play();
            }

            // Removes the entering collider's whole GameObject without checking its components.
            Destroy(other.gameObject);
        }

        #endregion

    }

}
