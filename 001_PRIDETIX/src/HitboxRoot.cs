using UnityEngine;

/// <summary>
/// Gathers the HitboxColliders of one body: each hit on any of them arrives here once, is checked
/// against the body's damage team and passed on through hitEvent. An optional directional modifier
/// (a shield) scales hits coming from within an angle of the root's facing.
/// </summary>
public class HitboxRoot : MonoBehaviour
{
    [SerializeField] private Actor _parentActor;
    [SerializeField] private DamageTeam _damageTeam;

    [SerializeField] private bool _directionalModifier;
    [SerializeField] private float _directionalAngle = 90f;
    [SerializeField] private float _directionalDamageMultiplier = 1f;

    public Actor parentActor => _parentActor;
    public DamageTeam damageTeam => _damageTeam;

    public DamageInfoEvent hitEvent { get; private set; } = new DamageInfoEvent();

    private void Awake()
    {
        if (_parentActor == null)
        {
            _parentActor = GetComponentInParent<Actor>();
        }

        // Colliders below this root that were not given a root in the scene belong to it.
        foreach (HitboxCollider hitboxCollider in GetComponentsInChildren<HitboxCollider>(true))
        {
            if (hitboxCollider.root == null)
            {
                hitboxCollider.Initialize(this);
            }
        }
    }

    /// <summary>
    /// Neutral damages and is damaged by everyone; otherwise only the enemy team and the players
    /// can hurt each other (players never hurt players).
    /// </summary>
    public static bool CanDamageTeam(DamageTeam targetTeam, DamageTeam attackerTeam)
    {
        if (targetTeam == DamageTeam.Neutral || attackerTeam == DamageTeam.Neutral)
        {
            return true;
        }

        return (targetTeam == DamageTeam.Enemy) != (attackerTeam == DamageTeam.Enemy);
    }

    public void AssignDamageTeam(DamageTeam newDamageTeam)
    {
        _damageTeam = newDamageTeam;
    }

    /// <summary>
    /// True when this root has a directional modifier and the hit's source stands within the
    /// modifier's angle of the root's flat facing. Hits without a source never qualify.
    /// </summary>
    public bool DirectionalModifierApplied(DamageInfo damageInfo)
    {
        if (!_directionalModifier || damageInfo.source == null)
        {
            return false;
        }

        Vector3 toSource = damageInfo.source.transform.position - transform.position;
        toSource.y = 0f;
        Vector3 forward = transform.forward;
        forward.y = 0f;

        if (toSource.sqrMagnitude < 0.0001f || forward.sqrMagnitude < 0.0001f)
        {
            return false;
        }

        return Vector3.Angle(forward, toSource) < _directionalAngle;
    }

    /// <summary>
    /// Hits from a team that cannot damage this one are ignored.
    /// </summary>
    public void Hit(DamageInfo damageInfo)
    {
        if (!CanDamageTeam(_damageTeam, damageInfo.damageTeam))
        {
            return;
        }

        if (DirectionalModifierApplied(damageInfo))
        {
            damageInfo.amount *= _directionalDamageMultiplier;
            damageInfo.directionalModifierApplied = true;
        }

        hitEvent.Invoke(damageInfo);
    }
}
