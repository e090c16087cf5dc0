/*
 * Serializable value describing one hit: source actor, amount, force, damage type, team, and crit,
 * directional and shock-stun flags.
 */
using System;
using UnityEngine;

[Serializable]
public struct DamageInfo
{
    public Actor source;

    public float amount;
    public Vector3 force;
    public DamageType damageType;
    public DamageTeam damageTeam;
    public bool crit;
    public bool directionalModifierApplied;
    public bool shockStun;
}
