/*
 * Marks a collider as a reflector; a reflectable Projectile that touches it takes on this damage
 * team.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class ProjectileReflector : MonoBehaviour
{
    [SerializeField]
    private DamageTeam _newDamageTeam;

    public DamageTeam newDamageTeam
    {
        get
        {
            return _newDamageTeam;
        }
    }
}
