/*
 * Fires projectiles on a fixed interval from Start until the end trigger fires. Each shot spawns
 * one or two straight projectiles from random start points. When _firesFlat is set, some shots are
 * a flat projectile from the slicer start point instead. Projectiles are parented under
 * _projectileParent and copy the start point's position and rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HexFight_StairsAttack : MonoBehaviour
{
	[SerializeField] private GameObject _projectileParent = null;
	[SerializeField] private Projectile_Straight _projectilePrefab = null;
	[SerializeField] private Projectile_Straight _flatProjectilePrefab = null;
	[SerializeField] private List<GameObject> _attackStartPositions = null;
	[SerializeField] private GameObject _slicerAttackStartPos = null;
	[SerializeField] private float _timeBetweenShots = 0f;
	[SerializeField] private bool _firesFlat = false;
	[SerializeField] private bool _firesTwo = false;
	[SerializeField] private TriggerObject _startTrigger = null;
	[SerializeField] private TriggerObject _endTrigger = null;

	/// <summary>
	/// Kept so that StopCoroutine can stop this exact enumerator.
	/// </summary>
	private IEnumerator _attackRoutine = null;

	private void Start()
    {
		StartAttackRoutine();
		// The trigger object is passed on, but EndAttackPattern only stops the loop.
		_endTrigger.triggerEvent.AddListener(t => EndAttackPattern(t));
	}

	private IEnumerator AttackRoutine()
	{
		while (true)
		{
			if (_firesFlat)
			{
				// Random.value lies in 0..1, so about 70% of shots are normal or paired and about
				// 30% are flat.
				if(Random.value > 0.3f)
				{
					if(_firesTwo)
					{
						// Two projectiles from two different start points, using the out and
						// ignore overloads of ReturnRandomPosition.
						CreateTwoProjectiles().ForEach(p => p.Fire());
					}
					else
					{
						CreateNormalProjectile().Fire();
					}
				}
				else
				{
					CreateFlatProjectile().Fire();
				}
			}
			else
			{
				if (_firesTwo)
				{
					CreateTwoProjectiles().ForEach(p => p.Fire());
				}
				else
				{
					CreateNormalProjectile().Fire();
				}
			}
			// The wait still yields when _timeBetweenShots is 0, so there is at most one volley
			// per frame.
			yield return new WaitForSeconds(_timeBetweenShots);

		}
	}

	private Projectile_Straight CreateNormalProjectile()
    {
		Projectile_Straight projectile = Instantiate(_projectilePrefab, _projectileParent.transform);
		Transform startTransform = ReturnRandomPosition();
		projectile.transform.position = startTransform.position;
		projectile.transform.rotation = startTransform.rotation;

		return projectile;
	}

	private List<Projectile_Straight> CreateTwoProjectiles()
    {
		List<Projectile_Straight> projectiles = new List<Projectile_Straight>();

		int index;
		Projectile_Straight projectile = Instantiate(_projectilePrefab, _projectileParent.transform);
		Transform startTransform = ReturnRandomPosition(out index);
		projectile.transform.position = startTransform.position;
		projectile.transform.rotation = startTransform.rotation;
		projectiles.Add(projectile);

		Projectile_Straight projectile2 = Instantiate(_projectilePrefab, _projectileParent.transform);
		Transform startTransform2 = ReturnRandomPosition(index);
		projectile2.transform.position = startTransform2.position;
		projectile2.transform.rotation = startTransform2.rotation;
		projectiles.Add(projectile2);

		return projectiles;
	}

	private Projectile_Straight CreateFlatProjectile()
	{
		Projectile_Straight projectile = Instantiate(_flatProjectilePrefab, _projectileParent.transform);
		Transform startTransform = _slicerAttackStartPos.transform;
		projectile.transform.position = startTransform.position;
		projectile.transform.rotation = startTransform.rotation;

		return projectile;
	}

	private Transform ReturnRandomPosition()
    {
        // The integer Random.Range excludes its max, so indices run from 0 to Count-1; the list
        // needs at least one entry.
        int index = Random.Range(0, _attackStartPositions.Count);  //Max exclusive
		return _attackStartPositions[index].transform;
    }

	/// <summary>
	/// Returns the chosen index as well, so the second projectile of a pair can avoid it.
	/// </summary>
	private Transform ReturnRandomPosition(out int index)
	{
		index = Random.Range(0, _attackStartPositions.Count);  //Max exclusive
		return _attackStartPositions[index].transform;
	}

	private Transform ReturnRandomPosition(int ignoreIndex)
	{
		int index = Random.Range(0, _attackStartPositions.Count);  //Max exclusive

		// Rerolls until a different index comes up, so paired shots need at least two start
		// positions or this never ends.
		while(index == ignoreIndex)
        {
			index = Random.Range(0, _attackStartPositions.Count);
		}

		return _attackStartPositions[index].transform;
	}

	private void StartAttackRoutine()
	{
		// Stopping any running routine first keeps at most one firing loop active.
		StopAttackRoutine();
		_attackRoutine = AttackRoutine();
		StartCoroutine(_attackRoutine);
	}

	private void StopAttackRoutine()
	{
		if (_attackRoutine != null)
		{
			StopCoroutine(_attackRoutine);
		}
	}

	private void EndAttackPattern(TriggerObject t)
    {
		StopAttackRoutine();
	}
}
