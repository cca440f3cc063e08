/*
 * Drives one falling egg. On Start it announces itself through OnSpawn, picks a random sprite from
 * the list that matches _isTarget and tints its child particles. The first trigger it enters
 * scores it against Progression, spawns effect and pickup prefabs, plays a sound through the
 * shared AudioManager and destroys the egg. The sprite lists are set on the prefab by
 * SetEggSprites, and Spawner sets _isTarget right after instantiating, before Start reads it.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// Description:
/// - Destroy `Egg` if egg collides with `Control(Pot)` or `Destroyer`
/// - If egg is `_isTarget` and egg collides with `Pot`, then player gets positive score, otherwise - `Garbage`
/// - Setup `Egg` Sprite using `_targetSprite` and `_garbageSprite`.
/// </summary>
/// 
namespace WELVIZA.Minigames.EggCatching
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Egg : MonoBehaviour
    {
        [SerializeField] private List<Sprite> _targetSprite;
        [SerializeField] private List<Sprite> _garbageSprite;
        [SerializeField] private GameObject _targetPickup;
        [SerializeField] private GameObject _garbagePickup;
        [SerializeField] private Color _targetColor;
        [SerializeField] private Color _garbageColor;
        [SerializeField] private AudioManager _audioManager;
        [SerializeField] private ParticleSystem _fxRightCollect;
        [SerializeField] private ParticleSystem _fxWrongCollect;
        public static UnityAction<Egg> OnSpawn;

        [HideInInspector] public bool _isTarget = true;

        private void Start()
        {
            OnSpawn?.Invoke(this);
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            var particleMain = GetComponentInChildren<ParticleSystem>().main;

            particleMain.startColor = _isTarget ? _targetColor : _garbageColor;
            // The chosen list must not be empty; InitSpawner sets the garbage probability to 0
            // when the garbage list is empty, which makes every spawned egg a target.
            spriteRenderer.sprite = _isTarget ? 
                _targetSprite[Random.Range(0, _targetSprite.Count)] : 
                _garbageSprite[Random.Range(0, _garbageSprite.Count)];

            // Replaces any reference set in the Inspector with the singleton.
            _audioManager = AudioManager.Instance;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            var bounds = other.bounds;
            Vector3 position = new Vector3(bounds.center.x, bounds.max.y, -1f);
            ImpactType type = ImpactType.WrongElementDestroy;
            int scoreValue = 0;
            GameObject prefab = _garbagePickup;

            // Outcomes: pot and target gives +1 with the target pickup; pot and garbage gives -1;
            // Destroyer and target gives -1; any other collider, such as a Destroyer meeting
            // garbage, keeps the defaults of 0 and WrongElementDestroy.
            if (other.TryGetComponent(out Control _) && _isTarget)
            {
                type = ImpactType.RightElementCollect;
                prefab = _targetPickup;
                scoreValue = +1;
            }
            else if (other.TryGetComponent(out Control _) && !_isTarget)
            {
                type = ImpactType.WrongElementCollect;
                scoreValue = -1;
            }
            else if (other.TryGetComponent(out Destroyer _) && _isTarget)
            {
                type = ImpactType.RightElementDestroy;
                scoreValue = -1;
            }

            // Progression clamps the total to 0..TargetCount, so a -1 applied at 0 stays 0.
            Progression.Instance.Value += scoreValue;

            if (scoreValue == 1) { Instantiate(_fxRightCollect, position, Quaternion.identity); }
            else if (scoreValue == -1) { Instantiate(_fxWrongCollect, position, Quaternion.identity); }

            Instantiate(prefab, position, Quaternion.identity);
            _audioManager.PlaySound(type);
            Destroy(gameObject);
        }

        public void SetEggSprites(List<Sprite> targetSprite, List<Sprite> garbageSprite)
        {
            _targetSprite = targetSprite;
            _garbageSprite = garbageSprite;
        }

        /// <summary>
        /// Used at game end: leaves a garbage pickup and removes the egg without scoring or sound.
        /// </summary>
        public void DestroyOnGameCompleted()
        {
            Instantiate(_garbagePickup, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
