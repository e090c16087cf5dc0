/*
 * Spins the object about its local Y axis at _speed degrees per second.
 */
using UnityEngine;

public class Orbit : MonoBehaviour
{
    [SerializeField]
    private float _speed;

    void Update()
    {
        transform.Rotate(0, _speed * Time.deltaTime, 0);
    }
}
