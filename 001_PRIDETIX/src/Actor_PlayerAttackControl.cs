/*
 * Turns light and heavy attack presses into a combo through the actor's attack behaviour. An index
 * steps through the light attack list one hit at a time. A heavy press plays the heavy attack at
 * the same index as a finisher and then blocks both kinds of attack. The index resets after 0.4 s
 * without attacking mid-combo, or after the combo delay once the combo is spent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor_PlayerAttackControl : ActorBehaviour
{
    public enum AttackType
    {
        Light, Heavy
    }

    [SerializeField] private List<Attack> _lightAttacks;
    [SerializeField] private List<Attack> _heavyAttacks;
    [SerializeField] private float _delayBetweenCombos;

    public List<Attack> lightAttacks { get { return _lightAttacks; } }
    public List<Attack> heavyAttacks { get { return _heavyAttacks; } }

    protected Actor_Attack _attack;
    protected Actor_Input _input;
    protected Actor_CellPhone _cellPhone;
    protected Actor_FireShoot _fireShoot;
    protected Actor_FlameBoost _flameBoost;

    /// <summary>
    /// Position in the current combo; any value at or above the light attack count blocks further
    /// light attacks, as after a finisher.
    /// </summary>
    protected int _attackIndex;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _attack = GetBehaviour<Actor_Attack>();
        _input = GetBehaviour<Actor_Input>();
        _cellPhone = GetBehaviour<Actor_CellPhone>();
        _fireShoot = GetBehaviour<Actor_FireShoot>();
        _flameBoost = GetBehaviour<Actor_FlameBoost>();
    }
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_input != null && _attack != null)
        {
            // A spent combo waits the configured delay before restarting, while an unfinished one
            // resets after 0.4 s without attacking.
            if (_attackIndex >= _lightAttacks.Count)
            {
                if (_attack.timeSinceAttackEnded > _delayBetweenCombos)
                    _attackIndex = 0;
            }
            else
            {
                if (_attack.timeSinceAttackEnded > 0.4f)
                    _attackIndex = 0;
            }

                if (_input.inputSystem_Character.attackLight.onDown)
                {
                    if(CanAttack(AttackType.Light))
                    {
                        // The index advances only when the attack actually starts.
                        if (_attack.TryAttack(_lightAttacks[_attackIndex]))
                        {
                            _attackIndex += 1;
                        }
                    }
                }
                else if (_input.inputSystem_Character.attackHeavy.onDown)
                {
                    if(CanAttack(AttackType.Heavy))
                    {
                        if (_attack.TryAttack(_heavyAttacks[_attackIndex]))
                        {
                            // For example, with 3 light and 3 heavy attacks, light, light, heavy
                            // plays heavy attack 2 and sets the index to 7, beyond both lists.
                            _attackIndex = _lightAttacks.Count + _heavyAttacks.Count + 1; // Perform no more light or heavy attacks after a finisher
                        }
                    }
                }
        }
    }

    /// <summary>
    /// The index bounds are checked first, which keeps the list lookups in UpdateBehaviour in
    /// range. After that, a ringing phone, recent shooting, boosting or a cutscene blocks the
    /// attack.
    /// </summary>
    protected virtual bool CanAttack(AttackType attackType)
    {
        if(attackType == AttackType.Light)
        {
            if (_attackIndex >= _lightAttacks.Count)
                return false;
        }
        else if(attackType == AttackType.Heavy)
        {
            if (_attackIndex >= _heavyAttacks.Count)
                return false;
        }

        if (_cellPhone != null && _cellPhone.cellPhoneRinging)
            return false;
        if (_fireShoot != null && _fireShoot.timeSinceShooting < 0.5f)
            return false;
        if (_flameBoost != null && _flameBoost.boosting)
            return false;
        if (Cutscenes.inCutscene)
            return false;

        return true;
    }
}
