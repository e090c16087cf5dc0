/*
 * Grapple target that keeps itself in a static registry of active points and answers a static
 * show/hide broadcast for its particles. The registry gains the point in Start and OnEnable and
 * loses it in OnDisable and OnDestroy; being a HashSet, repeated adds or removes leave a single
 * entry or none. EnableParticles and DisableParticles reach each point that has run Start, since
 * that is where it subscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class GrapplingPoint : MonoBehaviour
{
	#region Enums

	public enum GrapplePointType { ZipToPoint, PullToMe }

	#endregion

	#region Variables

	[SerializeField] private GrapplePointType _grapplePointType = GrapplePointType.ZipToPoint;
	[SerializeField] private Vector3 _positionOffset = Vector3.zero;

	[SerializeField] private Actor _parentActor = null;

	[SerializeField] private List<ParticleSystem> _particles = new List<ParticleSystem>();

	// Events
	public SecureEvent gotGrappledEvent { get; private set; } = new SecureEvent();

	// Private
	private static BoolEvent _enableParticlesEvent = new BoolEvent();
	
	private static HashSet<GrapplingPoint> _grapplingPoints = new HashSet<GrapplingPoint>();

	#endregion

	#region Static methods

	public static void EnableParticles()
    {
		_enableParticlesEvent.Invoke(true);
	}

	public static void DisableParticles()
	{
		_enableParticlesEvent.Invoke(false);
	}

	public static HashSet<GrapplingPoint> grapplingPoints { get { return _grapplingPoints; } }

	#endregion

	#region Properties

	public Vector3 positionOffset { get { return _positionOffset; } }

	public GrapplePointType grapplePointType { get { return _grapplePointType; } }
	public Actor parentActor { get { return _parentActor; } }

	#endregion

	#region Methods

	void Start()
	{
		_enableParticlesEvent.AddListener(EnableParticlesReceived);

		grapplingPoints.Add(this);
	}

	void OnEnable()
	{
		grapplingPoints.Add(this);
	}

	void OnDisable()
	{
		grapplingPoints.Remove(this);
	}

	void OnDestroy()
	{
		grapplingPoints.Remove(this);
	}

	private void EnableParticlesReceived(bool enableParticles)
	{
		foreach (ParticleSystem particle in _particles)
		{
			// Particles are hidden by scaling their transforms to zero rather than stopping them,
			// and restored at scale one.
			Vector3 particleScale = enableParticles ? Vector3.one : Vector3.zero;
			particle.transform.localScale = particleScale;
		}
	}

	void OnDrawGizmosSelected()
	{
		// Only zip-to points draw the landing gizmo: a line to the offset position and a capsule 2
		// units tall standing on it.
		if (_grapplePointType == GrapplePointType.ZipToPoint)
		{
			Debug.DrawLine(transform.position, transform.TransformPoint(_positionOffset), Color.green);
			DebugExtension.DrawCapsule(transform.TransformPoint(positionOffset), transform.TransformPoint(positionOffset) + Vector3.up * 2.0f, Color.green, 0.3f);
		}
	}

	#endregion
}
