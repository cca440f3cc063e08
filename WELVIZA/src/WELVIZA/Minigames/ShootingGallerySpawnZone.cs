/*
 * Groups spawn points and target prefabs for the gallery manager, which uses the group to pick
 * free points and to pick prefabs by reward sign. A point counts as free while IsUsed returns
 * false. Prefabs with a reward above zero are right targets and those below zero are wrong ones,
 * so a prefab with zero reward is never picked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;
using WELVIZA.Extensions;

namespace WELVIZA.Minigames
{
    [System.Serializable]
    public class ShootingGallerySpawnZone
    {
        [SerializeField] private List<ShootingGallerySpawnPoint> _spawnPoints = new List<ShootingGallerySpawnPoint>();
        [SerializeField] private List<Target> _targetPrefabs = new List<Target>();
    
        public ShootingGallerySpawnPoint GetRandomSpawnPoint(IEnumerable <ShootingGallerySpawnPoint> exclusions = null)
        {
            // Points in exclusions are skipped; a null exclusion list excludes nothing, because
            // the != true test treats its null result as not excluded.
            return GetFreeSpawnPoints().Where(p => exclusions?.Contains(p) != true).GetRandom();
        }
    
        public GameObject GetRandomPrefab(bool isPositiveReward)
        {
            // The manager only calls this on zones that passed IsHaveRightTargets or
            // IsHaveWrongTargets, so the filtered prefab list is not empty.
            return isPositiveReward? _targetPrefabs.Where(t => t.GetReward()>0).GetRandom().gameObject :  _targetPrefabs.Where(t => t.GetReward()<0).GetRandom().gameObject;
        }
    
        public void CleanAllSpawnPoints()
        {
            foreach (var spawnPoint in _spawnPoints)
            {
                spawnPoint.Clean();
            }
        }

        public List<ShootingGallerySpawnPoint> GetSpawnPoints()
        {
            return _spawnPoints;
        }

        public bool IsFreeSpawnPoints()
        {
            return GetFreeSpawnPoints().Any();
        }

        public bool IsHaveRightTargets()
        {
            return _targetPrefabs.Any(target => target.GetReward() > 0);
        }
    
        public bool IsHaveWrongTargets()
        {
            return _targetPrefabs.Any(target => target.GetReward() < 0);
        }

        public IEnumerable<ShootingGallerySpawnPoint> GetFreeSpawnPoints()
        {
            return _spawnPoints.Where(point => !point.IsUsed());
        }
    }
}
