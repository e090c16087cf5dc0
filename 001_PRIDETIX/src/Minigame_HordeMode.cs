using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Waves of enemies one after another: each wave prefab is spawned under the spawn parent, and the
/// next starts once every enemy of the wave is destroyed or inactive. The win events run after the
/// last wave.
/// </summary>
public class Minigame_HordeMode : Minigame
{
    [SerializeField] private List<GameObject> _wavePrefabs;
    [SerializeField] private Transform _spawnParent;

    /// <summary>
    /// Raised with the zero-based index of each wave as it starts.
    /// </summary>
    public SecureEvent<int> waveStartedEvent { get; private set; } = new SecureEvent<int>();
    public int currentWave { get; private set; } = -1;

    private readonly List<GameObject> _waveEnemies = new List<GameObject>();

    protected override void Start()
    {
        base.Start();
        StartWave(0);
    }

    private void Update()
    {
        if (finished || currentWave < 0 || _waveEnemies.Exists(x => x != null && x.activeInHierarchy)) return;

        if (currentWave + 1 < _wavePrefabs.Count) StartWave(currentWave + 1);
        else Win();
    }

    /// <summary>
    /// A wave prefab that is a group counts each of its children as an enemy.
    /// </summary>
    private void StartWave(int wave)
    {
        currentWave = wave;
        _waveEnemies.Clear();
        if (wave < _wavePrefabs.Count && _wavePrefabs[wave] != null)
        {
            GameObject spawned = Instantiate(_wavePrefabs[wave], _spawnParent != null ? _spawnParent : transform);
            if (spawned.transform.childCount == 0) _waveEnemies.Add(spawned);
            for (int i = 0; i < spawned.transform.childCount; i++) _waveEnemies.Add(spawned.transform.GetChild(i).gameObject);
        }
        waveStartedEvent.Invoke(wave);
    }
}
