/*
 * Drives the Heatblast animator from two optional behaviours, flame boost and fire shoot, on top
 * of the fighter animation. Events from those behaviours fire animator triggers, and the up-boost
 * event also stores a tilt and restarts a timer. Every update then copies the shooting state into
 * animator parameters and sets the pitch from a curve sampled along that timer. Terminating the
 * behaviour levels the pitch back to zero.
 */
using UnityEngine;

public class Actor_Animation_Heatblast : Actor_Animation_Fighter
{
    float _tiltLength = 0.95f;
    [SerializeField] AnimationCurve _boostTiltCurve;

    Actor_FlameBoost _flameBoost;
    Actor_FireShoot _fireShoot;
    float _timeSinceBoost;
    float _lastBoostTilt;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _flameBoost = GetBehaviour<Actor_FlameBoost>();
        _fireShoot = GetBehaviour<Actor_FireShoot>();

        // Each listener is added only when its behaviour exists on the actor, so a Heatblast
        // without flame boost or fire shoot never gets those triggers.
        if (_flameBoost != null)
        {
            _flameBoost.forwardBoostEvent.AddListener(FlameBoostForwardReceived);
            _flameBoost.upBoostEvent.AddListener(FlameBoostUpReceived);
            _flameBoost.cancelBoostEvent.AddListener(CancelFlameBoostReceived);
        }

        if (_fireShoot != null)
        {
            _fireShoot.cancelFireShootEvent.AddListener(CancelFireShootReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        UpdateFireShoot();
        UpdateFlameBoostPitch();
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Zero pitch here keeps a boost tilt from staying on after the behaviour stops.
        SetPitch(0f, false);
    }

    void FlameBoostForwardReceived()
    {
        _animator.SetTrigger("Heatblast/FlameBoostForward");
    }

    void FlameBoostUpReceived(float tilt)
    {
        // The tilt is kept because UpdateFlameBoostPitch scales the curve by it each frame, and
        // zeroing the timer replays the curve from its start.
        _lastBoostTilt = tilt;

        _animator.SetTrigger("Heatblast/FlameBoostUp");
        _timeSinceBoost = 0f;
        _targetSquashAndStretch = 1.15f;
    }

    void CancelFlameBoostReceived()
    {
        _animator.SetTrigger("Heatblast/CancelFlameBoost");
        // Pushing the timer to its 100 cap samples the curve far past its end, so the boost tilt
        // stops playing out.
        _timeSinceBoost = 100f;
        SetPitch(0f, true);
    }

    void UpdateFlameBoostPitch()
    {
        // The timer grows by real seconds and stops at 100, the same cap the cancel handler jumps
        // to.
        _timeSinceBoost = Mathf.MoveTowards(_timeSinceBoost, 100f, Time.deltaTime);
        // The curve runs in normalized time: 0.475 s after a boost samples it at 0.475 / 0.95 =
        // 0.5, and that value times the stored tilt gives the pitch.
        SetPitch(_boostTiltCurve.Evaluate(_timeSinceBoost / _tiltLength) * _lastBoostTilt, true);
    }

    void CancelFireShootReceived()
    {
        _animator.SetTrigger("Heatblast/CancelFireShoot");
    }

    void UpdateFireShoot()
    {
        // With no fire-shoot behaviour the parameters are forced to not shooting and zero turn, so
        // the animator never keeps stale values.
        if (_fireShoot != null)
        {
            _animator.SetBool("Heatblast/Shooting", _fireShoot.shooting);
            _animator.SetFloat("Heatblast/ShootTurn", _fireShoot.turning);
        }
        else
        {
            _animator.SetBool("Heatblast/Shooting", false);
            _animator.SetFloat("Heatblast/ShootTurn", 0f);
        }
    }
}
