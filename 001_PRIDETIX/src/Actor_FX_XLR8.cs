/*
 * Plays XLR8 particle effects and scales a speed trail from super-speed and rail-grind state.
 * Charge-start, charge-ready and failure events each play a one-shot burst. The per-frame update
 * sets the trail length and starts or stops the looping leg-spin, body and grinding particles to
 * match the current state.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class Actor_FX_XLR8 : Actor_FX
{
	[Header("Super Speed")]
	[SerializeField]
	private ParticleSystem _beginChargeUpParticles;

	[SerializeField]
	private ParticleSystem _chargeUpReadyParticles;

	[SerializeField]
	private ParticleSystem _speedBoostBodyParticles;

	[SerializeField]
	private ParticleSystem _legSpinParticles;

	[SerializeField]
	private ParticleSystem _whackWallParticles;

	[SerializeField]
	private TrailRenderer _speedTrailRenderer;

	[Header("Grinding")]
	[SerializeField]
	private ParticleSystem _landOnRailParticles;

	[SerializeField]
	private ParticleSystem _grindingParticles;

	[SerializeField]
	private ParticleSystem _jumpOffRailParticles;

	private Actor_SuperSpeed _superSpeed;

	private Actor_XLR8MovementControl _xlr8MovementControl;

	private Actor_RailGrind _railGrind;

	/// <summary>
	/// Trail time as set in the inspector, captured once in InitializeBehaviour and used as the
	/// full-speed length; it is 0 until then.
	/// </summary>
	private float _trailRendererLength;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_superSpeed = this.GetBehaviour<Actor_SuperSpeed>();
		_xlr8MovementControl = this.GetBehaviour<Actor_XLR8MovementControl>();
		_railGrind = this.GetBehaviour<Actor_RailGrind>();
		if (_superSpeed != null)
		{
			_superSpeed.beginChargeEvent.AddListener(BeginChargeReceived);
			_superSpeed.chargeReadyEvent.AddListener(ChargeReadyReceived);
			_superSpeed.failSuperSpeedEvent.AddListener(FailSuperSpeedReceived);
		}
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);
		if (_speedTrailRenderer != null)
		{
			_trailRendererLength = _speedTrailRenderer.time;
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();
		bool flag = false;
		if (_speedTrailRenderer != null && _superSpeed != null && _xlr8MovementControl != null)
		{
			if (_superSpeed.superSpeedState == Actor_SuperSpeed.SuperSpeedState.None)
			{
				// Shrinks by the full stored length every 0.25 seconds, so a trail of any length
				// empties in 0.25 seconds.
				_speedTrailRenderer.time = Mathf.MoveTowards(_speedTrailRenderer.time, 0f, Time.deltaTime / 0.25f * _trailRendererLength);
			}
			else
			{
				// Trail length follows speed: a stored 0.5 seconds at superSpeedSpeed 0.6 gives
				// 0.3 seconds.
				_speedTrailRenderer.time = _trailRendererLength * _xlr8MovementControl.superSpeedSpeed;
				// The looping effects need speed above 0.15, and they stay off unless all three
				// references exist.
				if (_xlr8MovementControl.superSpeedSpeed > 0.15f)
				{
					flag = true;
				}
			}
		}
		// Leg spin is also suppressed while grinding; the body particles below are not.
		if (flag && (_railGrind == null || !_railGrind.grinding))
		{
			if (_legSpinParticles != null && !_legSpinParticles.isPlaying)
			{
				_legSpinParticles.Play();
			}
		}
		else if (_legSpinParticles != null && _legSpinParticles.isPlaying)
		{
			_legSpinParticles.Stop();
		}
		if (flag)
		{
			if (_speedBoostBodyParticles != null && !_speedBoostBodyParticles.isPlaying)
			{
				_speedBoostBodyParticles.Play();
			}
		}
		else if (_speedBoostBodyParticles != null && _speedBoostBodyParticles.isPlaying)
		{
			_speedBoostBodyParticles.Stop();
		}
		// The grinding block comes last, so returning early here skips nothing else.
		if (!(_grindingParticles != null) || !(_railGrind != null))
		{
			return;
		}
		if (_railGrind.grinding)
		{
			if (!_grindingParticles.isPlaying)
			{
				_grindingParticles.Play();
			}
		}
		else if (_grindingParticles.isPlaying)
		{
			_grindingParticles.Stop();
		}
	}

	private void BeginChargeReceived()
	{
		if (_beginChargeUpParticles != null)
		{
			_beginChargeUpParticles.Play();
		}
	}

	private void ChargeReadyReceived()
	{
		if (_chargeUpReadyParticles != null)
		{
			_chargeUpReadyParticles.Play();
		}
	}

	private void FailSuperSpeedReceived()
	{
		if (_whackWallParticles != null)
		{
			_whackWallParticles.Play();
		}
	}

	private void LandOnRailReceived(GrindRail grindRail)
	{
		if (_landOnRailParticles != null)
		{
			_landOnRailParticles.Play();
		}
	}

	private void JumpOffRailReceived(GrindRail grindRail)
	{
		if (_jumpOffRailParticles != null)
		{
			_jumpOffRailParticles.Play();
		}
	}
}
