/*
 * Lets the actor pick up nearby coins. Each frame it checks every coin, and each collectable coin
 * close to the actor is marked collected. A coroutine then flies that coin along animation curves
 * toward the actor, runs its effect and destroys it.
 */
using System.Collections;
using PRIDETIX.Common;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Save;
using UnityEngine;

public class Actor_Coins : ActorBehaviour
{
	[SerializeField] private AnimationCurve _attractCurve;
	[SerializeField] private AnimationCurve _heightCurve;
	[SerializeField] private float _heightOffset;
	[SerializeField] private float _collectTime;
	[SerializeField] private GameObject _coinTrailPrefab;

	private Actor_Animation _animation;
	
	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		_animation = this.GetBehaviour<Actor_Animation>();
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();
		
		// Collect is called before the flight coroutine starts, and CanBeCollected is checked
		// first. This order keeps a coin that is already flying from being picked up again on
		// later frames.
		foreach (Coin coin in Coins.allCoins)
		{
			if (coin.CanBeCollected())
			{
				if (coin.IsCloseTo(actor.transform.position))
				{
					coin.Collect();
					StartCoroutine(CollectCoinRoutine(coin));
				}
			}
		}
	}

	private IEnumerator CollectCoinRoutine(Coin coin)
	{
		Vector3 coinStartingPosition = coin.transform.position;
		
		GameObject coinEffect = Instantiate(_coinTrailPrefab, coin.transform);
		coinEffect.transform.localPosition = Vector3.zero;
		coinEffect.transform.localRotation = Quaternion.identity;

		float timer = 0f;
		while (timer < 1f)
		{
			if (coin == null)
				break;

			// Timer is normalised to 0–1 over _collectTime seconds. For example, with _collectTime
			// 0.5 and 60 frames per second, it grows by about 0.033 per frame and finishes after
			// 30 frames.
			timer += Time.deltaTime / _collectTime;
			float attractTimeline = _attractCurve.Evaluate(timer);
			
			// The target is one unit above the animator's position and is read again every frame,
			// so the coin follows a moving actor. The attract curve is applied twice here: once
			// for the height timeline and again for the blend.
			Vector3 position = Vector3.Lerp(coinStartingPosition, _animation.animator.transform.position + Vector3.up, _attractCurve.Evaluate(attractTimeline));
			position.y += _heightCurve.Evaluate(attractTimeline) * _heightOffset;
			coin.transform.position = position;

			yield return 0f;
		}
		
		// If the coin was destroyed during the flight, the loop breaks and its effect is not run.
		if (coin != null)
		{
			coin.ActivateEffect(actor);
			Destroy(coin.gameObject);
		}
	}

	[ContextMenu("Give 100 Goins")]
	private void GiveCoins()
	{
		Coins.AddCoins(100);
	}
}
