/*
 * Drives the actor's particle effects from its fire-shoot and flame-boost behaviours. The
 * flamethrower particles are polled every update: they play once shooting has left prewarm and
 * stop otherwise. Each upBoostEvent plays the double-jump burst.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_FX_Heatblast : Actor_FX
{
	[Header("Flamethrower")]
	[SerializeField]
	private ParticleSystem _flamethrowerParticles;

	[Header("Double Jump")]
	[SerializeField]
	private ParticleSystem _doubleJumpParticles;

	private Actor_FireShoot _fireShoot;
	private Actor_FlameBoost _flameBoost;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_fireShoot = GetBehaviour<Actor_FireShoot>();
		_flameBoost = GetBehaviour<Actor_FlameBoost>();
		if (_flameBoost != null)
		{
			_flameBoost.upBoostEvent.AddListener(FlameBoostReceived);
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		if (_fireShoot != null)
		{
			if (_fireShoot.shooting == true && _fireShoot.prewarming == false)
			{
				if (_flamethrowerParticles.isPlaying == false)
				{
					_flamethrowerParticles.Play();
				}
			}
			else
			{
				if (_flamethrowerParticles.isPlaying == true)
				{
					_flamethrowerParticles.Stop();
				}
			}
		}
	}

	/// <summary>
	/// The power argument is not used, so every boost event plays the same burst.
	/// </summary>
	private void FlameBoostReceived(float power)
	{
		_doubleJumpParticles.Play();
	}
}
