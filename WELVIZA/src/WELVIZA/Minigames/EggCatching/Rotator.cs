/*
 * Spins its transform around z by _rotationSpeed degrees at the end of every frame once Init is
 * called, so the rate depends on frame rate; each further Init call starts another coroutine that
 * adds to the spin.
 */
using System.Collections;
using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.Minigames.EggCatching
{
    public class Rotator : BaseMonoBehaviour
    {
        private float _rotationSpeed;
        private WaitForEndOfFrame _wait = new WaitForEndOfFrame();

        public void Init(float rotationSpeed)
        {
            _rotationSpeed = rotationSpeed;
            StartCoroutine(Rotate());
        }

        private IEnumerator Rotate()
        {
            while (true)
            {
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x,
                    transform.eulerAngles.y,
                    transform.eulerAngles.z + _rotationSpeed);
                yield return _wait;
            }
        }
    }
}
