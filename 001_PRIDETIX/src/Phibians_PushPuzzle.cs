/*
 * When the collision checker reports a hit, the finisher fires every listed event trigger in
 * order. The push object component has no behaviour of its own.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;
using XboxCtrlrInput;

public class PushPuzzleFinisher : MonoBehaviour {

	#region Variables

	[SerializeField] private CollisionChecker _collisionChecker;
	[SerializeField] private List<GameEventTrigger> _events;

	#endregion Variables

	#region Methods

	private void Start () {
		_collisionChecker.Collided += EndPuzzle;
	}

	private void EndPuzzle () {
		_events.ForEach(e =>
		{
			e.Trigger();
		});
	}

	#endregion Methods
}

public class PushPuzzleObject : MonoBehaviour {
}
