/*
 * Watches the tag of the object the grounded actor stands on, maps it to a SurfaceType and raises
 * surfaceUpdatedEvent whenever the type changes. Init fills the tag table, sets Earth as the
 * starting type and raises the event once.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class SurfaceTypeEvent : SecureEvent<SurfaceType> { }

public class Actor_SurfaceTypes : ActorBehaviour
{
	private Actor_Movement _movement = null;

	public SurfaceType currentSurfaceType { get; private set; }

	public SurfaceTypeEvent surfaceUpdatedEvent { get; private set; } = new SurfaceTypeEvent();

	/// <summary>
	/// Maps object tags to surface types; only the five tags added in InitializeBehaviour are
	/// recognised.
	/// </summary>
	private Dictionary<string, SurfaceType> _surfaceTypeDictionary = new Dictionary<string, SurfaceType>();

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_movement = GetBehaviour<Actor_Movement>();
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so running this init twice on the same instance
	/// would throw on the first Add.
	/// </summary>
	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		// We can't just check the surface type of the object we're on. Turns out surface types need their own tags, because physics.

		_surfaceTypeDictionary.Add("Earth", SurfaceType.Earth);
		_surfaceTypeDictionary.Add("Pavement", SurfaceType.Pavement);
		_surfaceTypeDictionary.Add("Wood", SurfaceType.Wood);
		_surfaceTypeDictionary.Add("Snow", SurfaceType.Snow);
		_surfaceTypeDictionary.Add("Water", SurfaceType.Water);

		currentSurfaceType = SurfaceType.Earth;
		surfaceUpdatedEvent.Invoke(currentSurfaceType);
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		// While airborne, or on an object whose tag is not in the table, the last type is kept;
		// the event fires only when the type actually changes.
		if(_movement != null && _movement.IsGrounded() && _movement.customCharacterController.groundedObject != null)
		{
			string groundedObjectTag = _movement.customCharacterController.groundedObject.tag;

			if(_surfaceTypeDictionary.ContainsKey(groundedObjectTag))
			{
				SurfaceType targetType = _surfaceTypeDictionary[groundedObjectTag];

				if(targetType != currentSurfaceType)
				{
					currentSurfaceType = targetType;
					surfaceUpdatedEvent.Invoke(currentSurfaceType);
				}
			}
		}
	}
}
