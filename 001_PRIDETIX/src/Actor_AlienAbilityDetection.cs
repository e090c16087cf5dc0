/*
 * Each frame this picks which alien form to suggest, based on what scene objects are near the
 * actor, and exposes it as displayedAlien along with a point above the actor where an icon can be
 * drawn. AssignActorReferences caches sibling behaviours and hooks the camera's pre-render event.
 * UpdateBehaviour runs the detection, and FixedUpdateBehaviour moves the icon point. Just before
 * each render, grapple point particles are turned on or off depending on whether the relevant
 * player is currently in the _shockrockAlien form.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class Actor_AlienAbilityDetection : ActorBehaviour
{
	public AlienData displayedAlien { get; private set; }
	public Vector3 worldIconPosition { get; private set; }
	[SerializeField] private float _radius;
	[SerializeField] private AlienData _benAlien;
	[SerializeField] private AlienData _heatblastAlien;
	[SerializeField] private AlienData _fourarmsAlien;
	[SerializeField] private AlienData _rathAlien;
	[SerializeField] private AlienData _diamondheadAlien;
	[SerializeField] private AlienData _xlr8Alien;
	[SerializeField] private AlienData _shockrockAlien;
	private Actor_Transformation _transformation;
	/// <summary>
	/// Optional; when absent, no pre-render hook is added and the grapple particles are never
	/// toggled from here.
	/// </summary>
	private Actor_Camera2 _camera;
	private Actor_Player _player;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_transformation = GetBehaviour<Actor_Transformation>();
		_camera = GetBehaviour<Actor_Camera2>();
		_player = GetBehaviour<Actor_Player>();

		if (_camera != null)
			_camera.cameraRenderEvents.preRenderEvent.AddListener(CameraPreRenderReceived);
	}

	private void CameraPreRenderReceived()
	{
		if (_transformation != null)
		{
			// With two or more players, the particles follow the other player's form rather than
			// this one's. A lead player reads players[1]; in every other case players[0] is read.
			if (Multiplayer.multiplayer && Actor_Player.players.Count > 1)
			{
				if (_player != null)
				{
					if (_player.isLeadPlayer && Actor_Player.players[1] != null)
					{
						Actor_Transformation otherTransformation = Actor_Player.players[1].GetBehaviour<Actor_Transformation>();
						if (otherTransformation != null)
						{
							// GrapplingPoint is called statically, so this toggles shared state
							// and the last caller before a render decides it.
							if (otherTransformation.currentTransformation.alienData == _shockrockAlien)
								GrapplingPoint.EnableParticles();
							else
								GrapplingPoint.DisableParticles();
						}
					}
					else
					{
						Actor_Transformation otherTransformation = Actor_Player.players[0].GetBehaviour<Actor_Transformation>();
						if (otherTransformation != null)
						{
							if (otherTransformation.currentTransformation.alienData == _shockrockAlien)
								GrapplingPoint.EnableParticles();
							else
								GrapplingPoint.DisableParticles();
						}
					}
				}
			}
			else
			{
				// With a single player, this actor's own form decides.
				if (_transformation.currentTransformation.alienData == _shockrockAlien)
					GrapplingPoint.EnableParticles();
				else
					GrapplingPoint.DisableParticles();
			}
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		if (_transformation != null)
		{
			displayedAlien = DetectAlien();

			// No hint is shown when the detected form is already the active one.
			if (displayedAlien == null || displayedAlien == _transformation.currentTransformation.alienData)
				displayedAlien = null;
		}
	}

	public override void FixedUpdateBehaviour()
	{
		base.FixedUpdateBehaviour();

		// The icon sits 2.5 units above the actor's pivot.
		worldIconPosition = actor.transform.position + Vector3.up * 2.5f;
	}

	/// <summary>
	/// Layers are tested in a fixed order and the first match wins, so earlier checks take
	/// priority. Each sphere is centred one unit above the pivot and uses _radius. Returns null
	/// when nothing matches.
	/// </summary>
	private AlienData DetectAlien()
	{
		foreach (Collider collider in Physics.OverlapSphere(actor.transform.position + Vector3.up, _radius, 1 << LayerMask.NameToLayer("AlienAbilityDetection")))
		{
			AbilityDetectionZone abilityDetectionZone = collider.GetComponent<AbilityDetectionZone>();
			if (abilityDetectionZone != null)
			{
				return abilityDetectionZone.alien;
			}
		}

		foreach (Collider collider in Physics.OverlapSphere(actor.transform.position + Vector3.up, _radius, 1 << LayerMask.NameToLayer("Overloadable")))
		{
			Overloadable overloadable = collider.GetComponent<Overloadable>();
			if (overloadable != null)
				return _shockrockAlien;
		}

		foreach (Collider collider in Physics.OverlapSphere(actor.transform.position + Vector3.up, _radius, 1 << LayerMask.NameToLayer("FreeRunning")))
		{
			FreeRunElement freeRunElement = collider.GetComponent<FreeRunElement>();
			if (freeRunElement != null)
				return _rathAlien;
		}

		foreach (Collider collider in Physics.OverlapSphere(actor.transform.position + Vector3.up, _radius, 1 << LayerMask.NameToLayer("Smashable")))
		{
			Smashable smashable = collider.GetComponent<Smashable>();
			if (smashable != null)
				return _fourarmsAlien;
		}

		foreach (Collider collider in Physics.OverlapSphere(actor.transform.position + Vector3.up, _radius, 1 << LayerMask.NameToLayer("Trigger")))
		{
			GrappleZone grappleZone = collider.GetComponent<GrappleZone>();
			if (grappleZone != null)
				return _shockrockAlien;
		}

		// Within one Ground collider the order is burnable, speed boost, push/pull box, then heavy
		// pickup.
		foreach (Collider collider in Physics.OverlapSphere(actor.transform.position + Vector3.up, _radius, 1 << LayerMask.NameToLayer("Ground")))
		{
			Flammable flammable = collider.GetComponent<Flammable>();
			// Enemy flammables and anything no longer Normal (on fire or burnt) are skipped, so only
			// fresh burnable scenery suggests this form.
			if (flammable != null && !(flammable is Flammable_Enemy) && flammable.flammableState == Flammable.FlammableState.Normal)
				return _heatblastAlien;

			SpeedBoost speedBoost = collider.GetComponent<SpeedBoost>();
			if (speedBoost != null)
				return _xlr8Alien;

			PushPullBox pushPullBox = collider.GetComponent<PushPullBox>();
			if (pushPullBox != null)
				return _fourarmsAlien;

			HeavyPickUp heavyPickUp = collider.GetComponent<HeavyPickUp>();
			if (heavyPickUp != null)
				return _fourarmsAlien;
		}

		// This is a squared distance, so the real threshold is about 3.74 units (sqrt 14).
		float grindRailRadiusSquared = 14f;

		foreach (GrindRail grindRail in GrindRail.grindRails)
		{
			foreach (GrindRailChunk grindRailChunk in grindRail.chunks)
			{
				// Only chunks whose bounds contain the actor are scanned, which keeps the
				// per-point checks local.
				if (grindRailChunk.bounds.Contains(actor.transform.position))
				{
					// Points run from startIndex through endIndex - 1. For example, startIndex 4
					// and endIndex 8 test points 4, 5, 6 and 7.
					for (int i = grindRailChunk.startIndex; i <= grindRailChunk.endIndex - 1; i++)
					{
						if (Vector3.SqrMagnitude(grindRail.path.path.GetPoint(i) - actor.transform.position) < grindRailRadiusSquared)
							return _xlr8Alien;
					}
				}
			}
		}

		return null;
	}
}
