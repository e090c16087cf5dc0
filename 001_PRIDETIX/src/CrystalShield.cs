/*
 * Runs a crystal shield whose integrity starts at _lifetime and drains 1 per second, with each hit
 * removing 0.275 more. For example, a lifetime of 5 with four hits breaks after about 3.9 seconds.
 * Raiser transforms rise on a curve with staggered starts and jolt along z briefly after each hit.
 * Breaking destroys the object. OnDestroy then fires destroyEvent, removes the colliders from the
 * camera blocker ignore list added in Start, and detaches the destroy particles so they can play
 * for 5 seconds.
 */
using System.Collections.Generic;

using UnityEngine;

using PRIDETIX.Common.Utility;

public class CrystalShieldEvent : SecureEvent<CrystalShield> {}

public class CrystalShield : MonoBehaviour {
	public CrystalShieldEvent takeDamageEvent { get; private set; } = new CrystalShieldEvent();
	public CrystalShieldEvent destroyEvent { get; private set; } = new CrystalShieldEvent();
	
	[SerializeField] private HitboxRoot _hitboxRoot;
	[SerializeField] private float _lifetime;
	
	[SerializeField] private List<Collider> _colliders;
	public List<Collider> colliders {
		get { return _colliders; }
	}
	
	[SerializeField] private List<Transform> _raisers;
	private List<float> _raiseTimers = new List<float>();
	private List<float> _startingZPos = new List<float>();
	[SerializeField] private float _raiseLength;
	[SerializeField] private AnimationCurve _raiseCurve;
	[SerializeField] private AnimationCurve _takeDamageCurve;
	[SerializeField] private float _takeDamageWiggle;
	
	[SerializeField] private Vector2 _raiseRange;
	
	[SerializeField] private ParticleSystem _summonParticles;
	[SerializeField] private ParticleSystem _takeDamageParticles;
	[SerializeField] private ParticleSystem _destroyParticles;
	
	[SerializeField] private FMODUnity.StudioEventEmitter _takeDamageEmitter;
	
	private bool _broken;
	
	public float integrity { get; private set; }
	
	private float _timeSinceTakeDamage;
	
	private void Start() {
		if (_summonParticles != null) _summonParticles.Play();
		
		integrity = _lifetime;
		
		_hitboxRoot.hitEvent.AddListener(HitReceived);
		
		foreach (Collider coll in _colliders) {
			Actor_Camera2.blockerIgnoreObjects.Add(coll.gameObject);
		}
		
		foreach (Transform raiser in _raisers) {
			// Each raiser starts up to 0.25 of a raise behind, so the pieces do not rise in
			// lockstep.
			_raiseTimers.Add(Random.Range(-0.25f, 0.0f));
			_startingZPos.Add(raiser.localPosition.z);
		}
		
		// Starting at the end of the damage curve means no hit jolt plays before the first hit.
		_timeSinceTakeDamage = 1.0f;
	}
	
	private void OnDestroy() {
		destroyEvent.Invoke(this);
		
		foreach (Collider coll in _colliders) {
			Actor_Camera2.blockerIgnoreObjects.Remove(coll.gameObject);
		}
		
		if (_destroyParticles != null) {
			// Unparenting keeps the particles alive after this object is destroyed; they remove
			// themselves after 5 seconds.
			_destroyParticles.transform.parent = null;
			_destroyParticles.Play();
			Destroy(_destroyParticles.gameObject, 5.0f);
		}
	}
	
	private void Update() {
		// After a hit this timer runs from 0 back to 1 in 0.15 seconds, driving the brief jolt.
		_timeSinceTakeDamage = Mathf.MoveTowards(_timeSinceTakeDamage, 1.0f, Time.deltaTime / 0.15f);
		float week = _takeDamageCurve.Evaluate(_timeSinceTakeDamage) * _takeDamageWiggle;
		
		for (int i = 0; i < _raiseTimers.Count; i++) {
			_raiseTimers[i] += Time.deltaTime / _raiseLength;
			Vector3 localPos = _raisers[i].localPosition;
			// LerpUnclamped lets curve values outside 0 to 1 overshoot the raise range.
			localPos.y = Mathf.LerpUnclamped(_raiseRange.x, _raiseRange.y, _raiseCurve.Evaluate(_raiseTimers[i]));
			localPos.z = _startingZPos[i] + week;
			_raisers[i].transform.localPosition = localPos;
		}
		
		integrity -= Time.deltaTime;
		if (integrity <= 0.0f) {
			BreakShield();
		}
	}
	
	private void HitReceived(DamageInfo damageInfo) {
		takeDamageEvent.Invoke(this);
		// A hit both fires takeDamageEvent and shortens the shield's remaining life by 0.275
		// seconds.
		integrity -= 0.275f;
		
		_timeSinceTakeDamage = 0.0f;
		
		_takeDamageEmitter.Play();
		if (_takeDamageParticles != null) _takeDamageParticles.Play();
		
		if (integrity <= 0.0f) {
			integrity = 0.0f;
			BreakShield();
		}
	}
	
	/// <summary>
	/// _broken stops a second Destroy call when Update and a hit both reach zero integrity.
	/// </summary>
	public void BreakShield() {
		if (!_broken) {
			_broken = true;
			
			Destroy(gameObject);
		}
	}
}
