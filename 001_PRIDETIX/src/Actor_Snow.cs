/*
 * Plays the one snow particle system picked by the actor's height and stops every other one.
 */
using UnityEngine;

public class Actor_Snow : ActorBehaviour
{
	[SerializeField]
	private ParticleSystem[] _snowLevels = new ParticleSystem[0];
	[SerializeField]
	private float[] _heights = new float[0];

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		// Ends as the last i whose height the actor is above; with heights {0, 50} and y = 60 it
		// is 1, with y = -5 it stays -1 and all systems stop.
		int levelIndex = -1;
		for (int i = 0; i < _heights.Length; i++)
		{
			if (actor.transform.position.y > _heights[i])
			{
				levelIndex = i;
			}
		}

		for (int i = 0; i < _snowLevels.Length; i++)
		{
			if (i == levelIndex)
			{
				if (!_snowLevels[i].isPlaying)
				{
					_snowLevels[i].Play();
				}
			}
			else
			{
				if (_snowLevels[i].isPlaying)
				{
					_snowLevels[i].Stop();
				}
			}
		}
	}
}
