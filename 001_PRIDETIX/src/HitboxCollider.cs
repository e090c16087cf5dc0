/*
 * Per-collider hit entry: Hit scales the damage amount by this collider's multiplier, so 10 damage
 * at 1.5 becomes 15, and passes it on to the root hitbox.
 */
using PRIDETIX.Common.Map.PathTile;
using UnityEngine;

public class DamageInfoEvent : PRIDETIX.Common.Utility.SecureEvent<DamageInfo>
{

}

public class HitboxCollider : MonoBehaviour
{
    [SerializeField]
    private float _damageMultiplier = 1f;

    [SerializeField]
    private HitboxRoot _root;
    public HitboxRoot root { get { return _root; } }

    public void Initialize(HitboxRoot newRoot)
    {
        _root = newRoot;
    }

    public void Hit(DamageInfo damageInfo)
    {
        damageInfo.amount *= _damageMultiplier;

        root.Hit(damageInfo);
    }
}
