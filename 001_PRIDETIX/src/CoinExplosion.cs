using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bursts a number of coin prefabs out of its position when it starts. coins stays null until the
/// burst has been spawned.
/// </summary>
public class CoinExplosion : MonoBehaviour
{
    [SerializeField] private GameObject _coinPrefab = default;
    [SerializeField] private int _count = 5;
    [SerializeField] private float _force = 5f;
    [SerializeField] private float _upwardForce = 5f;

    public List<GameObject> coins { get; private set; }

    private void Start()
    {
        List<GameObject> spawned = new List<GameObject>();
        for (int i = 0; i < _count; i++)
        {
            // Spread evenly around a circle, each coin flung outward and upward.
            float angle = 360f * i / _count;
            Vector3 direction = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
            GameObject coin = Instantiate(_coinPrefab, transform.position, Quaternion.identity);
            Rigidbody body = coin.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.velocity = direction * _force + Vector3.up * _upwardForce;
            }
            spawned.Add(coin);
        }
        coins = spawned;
    }
}
