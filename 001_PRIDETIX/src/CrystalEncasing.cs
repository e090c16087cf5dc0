/*
 * Scales a crystal up and removes it over a set lifetime. A timer runs from 0 to 1 across
 * _lifetime seconds, and the scale follows _scaleCurve at that point. The object is destroyed when
 * the timer reaches 1. Without Initialize the lifetime stays 10000 seconds.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class CrystalEncasing : MonoBehaviour {
	[SerializeField] private Transform _crystalScaler;
	[SerializeField] private AnimationCurve _scaleCurve;
	
	private float _lifetime = 10000.0f;
	
	private float _lifeTimer;
	
	private void Awake() {
		_crystalScaler.localScale = Vector3.zero;
	}
	
	public void Initialize(float newLifetime) {
		_lifetime = newLifetime;
	}
	
	private void Update() {
		// The target of 10 only caps the timer; destruction already happens at 1.
		_lifeTimer = Mathf.MoveTowards(_lifeTimer, 10.0f, Time.deltaTime / _lifetime);
		
		_crystalScaler.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _scaleCurve.Evaluate(_lifeTimer));
		
		if (_lifeTimer >= 1.0f) {
			Destroy(gameObject);
		}
	}
}
