/*
 * Drives an enemy's Animator from its gameplay behaviours. Once references are assigned, events
 * from the attack and health behaviours fire the matching animator triggers. Each update eases a
 * MoveSpeed parameter toward the movement state, and for a short time after a hit it tints the
 * mesh materials. The override controller is cloned at initialization, so clip swaps made for each
 * attack stay local to this enemy. Subclasses change the behaviour by overriding the virtual Play
 * and Update methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class Actor_Animation_Enemy : ActorBehaviour
{
    [SerializeField] protected Animator _animator = null;
    /// <summary>
    /// Replaced by a clone in InitializeBehaviour; the clip slots written in PlayAttack belong to
    /// that clone.
    /// </summary>
    [SerializeField] protected AnimatorOverrideController _aoc = null;
    /// <summary>
    /// Every material on each listed renderer receives the pain colour.
    /// </summary>
    [SerializeField] List<Renderer> _meshRenderers = null;
    [SerializeField] Gradient _painColorGradient = null;

    protected Actor_Attack _attack;
    protected Actor_Movement _movement;
    protected Actor_HealthAndDeath _healthAndDeath;

    /// <summary>
    /// Alternates between 0 and 1 on each attack to choose which override slot takes the new clip.
    /// </summary>
    protected int _attackIndex;
    /// <summary>
    /// Smoothed value sent to the MoveSpeed parameter; its targets are 0 for idle, 0.5 for walk and
    /// 1 for run.
    /// </summary>
    protected float _moveSpeed;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _attack = GetBehaviour<Actor_Attack>();
        _movement = GetBehaviour<Actor_Movement>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();

        // Listeners are added only when the behaviour exists, so an enemy without an attack or
        // health behaviour never receives those triggers.
        if (_attack != null)
        {
            _attack.attackStartEvent.AddListener(PlayAttack);
            _attack.attackCancelEvent.AddListener(CancelAttack);
        }

        if (_healthAndDeath != null)
        {
            _healthAndDeath.dieEvent.AddListener(PlayDeath);
            _healthAndDeath.damageEvent.AddListener(PlayGetHit);
            _healthAndDeath.reviveEvent.AddListener(PlayRevive);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // Clone AoC for independence and assign
        _aoc = Instantiate(_aoc);
        // Assigning the clone is what makes the Animator play it; without this, clip writes in
        // PlayAttack would go to a controller the Animator isn't using.
        _animator.runtimeAnimatorController = _aoc;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        UpdateMoveSpeed();
        UpdatePainColor();
    }

    /// <summary>
    /// Writes the attack's clip into the slot the previous attack did not use, then fires the
    /// Attack trigger.
    /// </summary>
    protected virtual void PlayAttack(Attack attack)
    {
        // Toggle attack index
        if (_attackIndex == 0)
        {
            _attackIndex = 1;
        }
        else
        {
            _attackIndex = 0;
        }

        // Assign current attack animation
        _aoc["Attack_Base" + _attackIndex] = attack.characterAnimation;

        // AttackIndex tells the Animator which slot holds the new clip; starting from 0, the first
        // attack uses Attack_Base1 and the second uses Attack_Base0, while the first clip stays in
        // Attack_Base1.
        _animator.SetInteger("AttackIndex", _attackIndex);
        _animator.SetTrigger("Attack");
    }

    protected virtual void CancelAttack()
    {
        _animator.SetTrigger("CancelAttack");
    }

    protected virtual void PlayDeath(DamageInfo damageInfo)
    {
        _animator.SetTrigger("Die");
    }

    protected virtual void PlayGetHit(DamageInfo damageInfo)
    {
        _animator.SetTrigger("GetHit");
    }

    protected virtual void PlayRevive()
    {
        _animator.SetTrigger("Revive");
    }

    protected virtual void UpdateMoveSpeed()
    {
        // Speed types other than these three leave the value unchanged.
        if (_movement != null)
        {
            if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Idle)
            {
                // The lerp factor is deltaTime times 8, so at 60 fps it is about 0.133 and the
                // first frame from 0 toward run reaches about 0.133; Mathf.Lerp clamps t, so a
                // frame longer than 0.125 s snaps straight to the target.
                _moveSpeed = Mathf.Lerp(_moveSpeed, 0f, Time.deltaTime * 8f);
            }
            else if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Walk)
            {
                _moveSpeed = Mathf.Lerp(_moveSpeed, 0.5f, Time.deltaTime * 8f);
            }
            else if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Run)
            {
                _moveSpeed = Mathf.Lerp(_moveSpeed, 1f, Time.deltaTime * 8f);
            }
        }

        // Sent every frame, even with no movement behaviour, in which case the last value is kept.
        _animator.SetFloat("MoveSpeed", _moveSpeed);
    }

    protected virtual void UpdatePainColor()
    {
        if (_healthAndDeath.hasBeenDamaged)
        {
            // Maps 0 to 0.25 s since the last hit onto 0 to 1, so 0.1 s gives 0.4; the clamp then
            // holds it at 1, leaving the gradient's end colour applied.
            float colorLerp = PRIDETIX.Common.Utility.ExtraMath.Map(_healthAndDeath.timeSinceDamage, 0f, 0.25f, 0f, 1f);
            colorLerp = Mathf.Clamp01(colorLerp);
            var color = _painColorGradient.Evaluate(colorLerp);

            // Renderer.materials returns this renderer's own material instances, so the colour is
            // not written to the shared material asset.
            foreach (var meshRenderer in _meshRenderers)
            {
                foreach (var material in meshRenderer.materials)
                {
                    material.SetColor("_PainColor", color);
                }
            }
        }
    }
}
