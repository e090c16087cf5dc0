/*
 * Drives Shockrock's animator and weapon prop from gameplay behaviours. After the base wiring it
 * finds the overload, grapple and attack-control behaviours and subscribes to the overload and
 * grapple events, each of which fires one animator trigger. Attacks show a random weapon mesh and
 * cancels hide it; the _weaponActive flag only sets a target, and UpdateBehaviour eases the
 * weapon's scale toward it every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor_Animation_Shockrock : Actor_Animation_Fighter
{
    // setup
    [SerializeField] private GameObject _weapon;
    [SerializeField] private MeshFilter _weaponMeshFilter;
    /// <summary>
    /// Candidate weapon meshes; PlayAttack indexes this with Random.Range(0, Count), whose integer
    /// upper bound is exclusive, so the list must hold at least one mesh.
    /// </summary>
    [SerializeField] private List<Mesh> _weaponMeshes;

    // references
    protected Actor_Overload _overload;
    protected Actor_Grapple _grapple;
    protected Actor_PlayerAttackControl _attackControl;

    // state
    protected bool _weaponActive;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _overload = GetBehaviour<Actor_Overload>();
        _grapple = GetBehaviour<Actor_Grapple>();
        _attackControl = GetBehaviour<Actor_PlayerAttackControl>();

        // subscribe to grapple behaviours
        if (_grapple != null)
        {
            _grapple.shootGrappleEvent.AddListener(ShootGrappleReceived);
            _grapple.grappleCompleteEvent.AddListener(GrappleCompleteReceived);
        }

        if (_overload != null)
        {
            _overload.overloadBeginEvent.AddListener(BeginOverloadReceived);
            _overload.overloadOverloadEvent.AddListener(OverloadOverloadReceived);
            _overload.overloadCancelEvent.AddListener(CancelOverloadReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        
        _weaponActive = false;
        // The weapon starts fully hidden, so the first attack grows it in from zero.
        _weapon.transform.localScale = Vector3.zero;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        UpdateWeaponScale();
    }

    protected override void PlayAttack(Attack attack)
    {
        base.PlayAttack(attack);

        // pick a random weapon mesh and show the weapon
        if (_weaponActive == false)
        {
            _weaponMeshFilter.mesh = _weaponMeshes[Random.Range(0, _weaponMeshes.Count)];
            _weaponActive = true;
        }  
    }

    protected override void CancelAttack()
    {
        base.CancelAttack();

        _weaponActive = false;
    }

    protected virtual void UpdateWeaponScale()
    {
        if (_weaponActive == true)
            _weapon.transform.localScale = Vector3.Lerp(_weapon.transform.localScale, Vector3.one, Time.deltaTime * 12);
        else
            _weapon.transform.localScale = Vector3.Lerp(_weapon.transform.localScale, Vector3.zero, Time.deltaTime * 12);
    }

    protected virtual void BeginOverloadReceived()
    {
        _animator.SetTrigger("Shockrock/OverloadStart");
    }

    protected virtual void OverloadOverloadReceived()
    {
        _animator.SetTrigger("Shockrock/OverloadOverload");
    }

    protected virtual void CancelOverloadReceived()
    {
        _animator.SetTrigger("Shockrock/Reset");
    }

    private void ShootGrappleReceived(GrapplingPoint grapplingPoint)
    {
        _animator.SetTrigger("Shockrock/Grapple");
    }

    private void GrappleCompleteReceived()
    {
        _animator.SetTrigger("Shockrock/Reset");
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if(_animator != null)
        {
            _animator.SetTrigger("Shockrock/Reset");
        }
    }
}
