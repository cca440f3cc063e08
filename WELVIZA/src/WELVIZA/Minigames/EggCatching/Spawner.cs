/*
 * Spawns eggs at random child positions while _isSpawning is true, waiting about Delay seconds
 * between eggs and marking each one as target or garbage by GarbageProbability. Spawning(false)
 * ends the loop at its next check. After that, every egg still under the spawner is removed
 * through DestroyOnGameCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Minigames.EggCatching
{
    public class Spawner : MonoBehaviour
    {
        private const float DEFAULT_GRAVITY_SCALE = 1;
        [field: SerializeField] public Egg EggPrefab { get; private set; }
        [SerializeField] private List<Transform> _spawnPositions;
        [SerializeField] private float _gravityScale = DEFAULT_GRAVITY_SCALE;
        [Space]
        [SerializeField, Min(1)] private float _delay;
        [SerializeField, Range(0, 100)] private float _garbageProbability = 0;
        [NonSerialized] private bool _isSpawning = true;

        public float Delay
        {
            get { return _delay; }
            // Negative inputs are stored as their absolute value, so -2 becomes 2.
            set { _delay = value > 0 ? value : MathF.Abs(value); }
        }

        public float GarbageProbability
        {
            get { return _garbageProbability; }
            set { _garbageProbability = value > 0 ? value : MathF.Abs(value); }
        }

        public float GravityScale
        {
            get { return _gravityScale; }
            set { _gravityScale = value > 0 ? value : MathF.Abs(value); }
        }

        public void Spawning(bool spawning) { _isSpawning = spawning; }

        private void OnValidate()
        {
            // Positions are filled from the direct children only while the list is empty.
            if (_spawnPositions.Count != 0) return;
            for (int i = 0; i < transform.childCount; i++)
            {
                _spawnPositions.Add(transform.GetChild(i));
            }
        }

        public void Init()
        {
            StartCoroutine(Spawn());
        }

        private IEnumerator Spawn() // Spawning of target and trash eggs depends on GarbageProbability
        {
            // The flag is read before each wait, so one more egg still spawns when spawning stops
            // during a wait.
            while (_isSpawning)
            {
                // Example: a Delay of 2 waits between 1.5 and 2.5 seconds.
                yield return new WaitForSeconds(_delay + UnityEngine.Random.Range(-0.5f, 0.5f));

                int rnd = UnityEngine.Random.Range(0, _spawnPositions.Count);
                Egg egg = Instantiate(EggPrefab.gameObject, _spawnPositions[rnd].position, Quaternion.identity).GetComponent<Egg>();
                Vector3 defaultScale = egg.transform.localScale;
                egg.transform.SetParent(transform);
                // SetParent keeps world scale by changing localScale, so restoring localScale
                // gives the egg the prefab's scale relative to the spawner.
                egg.transform.localScale = defaultScale;
                // The prefab's own gravity scale is kept unless a value other than 1 is set.
                if (_gravityScale != DEFAULT_GRAVITY_SCALE) egg.GetComponent<Rigidbody2D>().gravityScale = _gravityScale;
                // The integer roll is 0 to 99 and the egg is a target if roll >= probability. At
                // 30, 70 of 100 rolls are targets; at 0, every egg is one; at 100, none.
                egg._isTarget = UnityEngine.Random.Range(0, 100) >= _garbageProbability ? true : false;
            }

            foreach (Egg item in transform.GetComponentsInChildren<Egg>())
            {
                item.DestroyOnGameCompleted();
            }

            yield return null;
        }

    }
}
