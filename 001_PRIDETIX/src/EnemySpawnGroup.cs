using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns a group of enemies on request and reports when every one of them is dead. Enemy i
/// appears at spawn point i (wrapping), or at the group itself without spawn points.
/// </summary>
public class EnemySpawnGroup : MonoBehaviour
{
    public enum SpawnGroupState
    {
        NotSpawned,
        Spawned,
        Defeated,
    }

    [SerializeField] private List<GameObject> _enemyPrefabs;
    [SerializeField] private List<Transform> _spawnPoints;

    private readonly List<GameObject> _spawnedEnemies = new List<GameObject>();

    public SpawnGroupState spawnGroupState { get; private set; } = SpawnGroupState.NotSpawned;

    /// <summary>
    /// Does nothing while the group is already out.
    /// </summary>
    public void Spawn()
    {
        if (spawnGroupState == SpawnGroupState.Spawned)
        {
            return;
        }

        for (int i = 0; i < _enemyPrefabs.Count; i++)
        {
            Transform spawnPoint = _spawnPoints.Count > 0 ? _spawnPoints[i % _spawnPoints.Count] : transform;
            _spawnedEnemies.Add(Instantiate(_enemyPrefabs[i], spawnPoint.position, spawnPoint.rotation));
        }

        spawnGroupState = SpawnGroupState.Spawned;
    }

    /// <summary>
    /// Removes the enemies still standing; a defeated group stays defeated until it spawns again.
    /// </summary>
    public void Despawn()
    {
        foreach (GameObject enemy in _spawnedEnemies)
        {
            if (enemy != null)
            {
                Destroy(enemy);
            }
        }

        _spawnedEnemies.Clear();

        if (spawnGroupState == SpawnGroupState.Spawned)
        {
            spawnGroupState = SpawnGroupState.NotSpawned;
        }
    }

    private void Update()
    {
        if (spawnGroupState != SpawnGroupState.Spawned)
        {
            return;
        }

        foreach (GameObject enemy in _spawnedEnemies)
        {
            if (enemy == null)
            {
                continue;
            }

            Actor_HealthAndDeath healthAndDeath = enemy.GetComponentInChildren<Actor_HealthAndDeath>();

            if (healthAndDeath == null || !healthAndDeath.dead)
            {
                return;
            }
        }

        spawnGroupState = SpawnGroupState.Defeated;
    }
}
