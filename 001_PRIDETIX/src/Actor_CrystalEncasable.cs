/*
 * Exposes the encased flag of a serialized CrystalEncasable as an actor behaviour.
 */
using UnityEngine;

public class Actor_CrystalEncasable : ActorBehaviour
{
    [SerializeField] private CrystalEncasable _crystalEncasable;

    public bool encased { get { return _crystalEncasable.encased; } }
}
