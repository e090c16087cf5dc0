using System.Collections.Generic;

/// <summary>
/// Marks an actor as a miniboss; while any living miniboss has aggro the combat music stays on,
/// whatever the ordinary enemies do.
/// </summary>
public class Miniboss : ActorBehaviour
{
    private static readonly List<Miniboss> _minibosses = new List<Miniboss>();

    private Actor_Enemy _enemy;
    private Actor_HealthAndDeath _healthAndDeath;

    public static bool minibossAggro
    {
        get
        {
            foreach (Miniboss miniboss in _minibosses)
            {
                if (miniboss != null && miniboss.hasAggro)
                {
                    return true;
                }
            }

            return false;
        }
    }

    private bool hasAggro => _enemy != null && _enemy.aggroed && (_healthAndDeath == null || !_healthAndDeath.dead);

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _enemy = GetBehaviour<Actor_Enemy>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();

        if (!_minibosses.Contains(this))
        {
            _minibosses.Add(this);
        }
    }

    private void OnDestroy()
    {
        _minibosses.Remove(this);
    }
}
