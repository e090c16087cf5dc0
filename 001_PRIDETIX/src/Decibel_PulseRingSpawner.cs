/*
 * Spawns pulse rings on a beat pattern. Update polls until a DecibelPuzzle exists, then subscribes
 * once. From then on, each beat whose slot in _activeBeats is true spawns the prefab as a child,
 * which is destroyed after 10 seconds; this stops once Disable is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class Decibel_PulseRingSpawner : MonoBehaviour
{
    [SerializeField] private List<bool> _activeBeats;
    [SerializeField] private GameObject _pulseRingPrefab;

    private bool _disabled;
    private bool _initialized;

    private void Update()
    {
        if (DecibelPuzzle.inPuzzle && !_initialized && DecibelPuzzle.current != null)
        {
            Initialize();
            _initialized = true;
        }
    }

    protected virtual void Initialize()
    {
        DecibelPuzzle.current.beatEvent.AddListener(ReceiveBeat);
    }

    private void ReceiveBeat(int beatIndex)
    {
        // The pattern repeats: with four slots, beat 5 reads slot 1 and beat 8 reads slot 0. An
        // empty list makes the modulo throw.
        if (!_disabled && _activeBeats[beatIndex % _activeBeats.Count])
        {
            SpawnRing();
        }
    }

    public void Disable()
    {
        if (!_disabled)
        {
            _disabled = true;
        }
    }

    public void SpawnRing()
    {
        GameObject ring = Instantiate(_pulseRingPrefab, transform);
        ring.transform.localPosition = Vector3.zero;
        ring.transform.localRotation = Quaternion.identity;

        Destroy(ring, 10);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0.2f, 0.2f, 0.5f);
        Gizmos.DrawWireSphere(transform.position, 5);
    }
}
