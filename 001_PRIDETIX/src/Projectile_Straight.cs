/*
 * Flies straight along its forward axis at _speed units per second, destroys itself on a hit, and
 * triples its speed the first time it is reflected.
 */
using UnityEngine;

public class Projectile_Straight : Projectile
{
    [SerializeField]
    private float _speed;

    protected override Vector3 GetNextPosition()
    {
        return transform.position + transform.forward * _speed * Time.deltaTime;
    }

    protected override void Hit(RaycastHit hit)
    {
        base.Hit(hit);
        Destroy(gameObject);
    }

    protected override void Reflected()
    {
        base.Reflected();
        _speed *= 3;
    }
}
