/*
 * Enemy version of Flammable that turns fire into damage: while the base state is OnFire, Update
 * drains the actor's health by scaledDot per second.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Flammable_Enemy : Flammable
{
	#region Variables

	[SerializeField] private Actor _actor = null;
	[SerializeField] private float _dot = 1.0f;

	// Properties
	public float scaledDot
	{
		get
		{
			if(Cheats.onePunchManMode)
            {
				// Power is mapped from 0..max onto 1..5 and multiplies _dot; the cheat multiplies
				// the result by a further 50.
				return _dot * ExtraMath.Map(Stats.power, 0.0f, Stats.GetMaxStatValue(Stats.StatType.Power), 1.0f, 5.0f) * 50.0f;
			}
			else
            {
				return _dot * ExtraMath.Map(Stats.power, 0.0f, Stats.GetMaxStatValue(Stats.StatType.Power), 1.0f, 5.0f);
			}
		}
	}

	// Private
	private Actor_HealthAndDeath _healthAndDeath = null;

	#endregion

	#region Methods

	void Start()
	{
		_healthAndDeath = _actor.GetBehaviour<Actor_HealthAndDeath>();
	}

	protected override void Update()
	{
		base.Update();

		if (flammableState == FlammableState.OnFire
			&& _healthAndDeath != null)
		{
			_healthAndDeath.ChangeHealth(-scaledDot * Time.deltaTime);
		}
	}

	#endregion
}
