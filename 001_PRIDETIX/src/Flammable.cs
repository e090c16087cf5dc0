/*
 * Runs a three-state burn cycle for an object. SetOnFire moves it from Normal to OnFire. Update
 * then calls BurnUp when the burn timer reaches the burn length, and PutOutFire can return it to
 * Normal first. Each transition sets a target for the _Dissolve shader value, which Update eases
 * toward every frame and writes to the listed renderers. Particles, the burning sound loop and the
 * start/end events follow the state. Instances also light or douse themselves from global game
 * events that name them, and burnt objects lose their colliders shortly after burning out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using FMODUnity;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class Flammable : MonoBehaviour
{
	#region Variables

	// Enums
	public enum FlammableState { Normal, OnFire, Burnt }

	// Editor accessible
	[SerializeField] private GameObject _destroyRoot = null;
	[SerializeField] private ParticleSystem _fireParticles = null;
	[SerializeField] private ParticleSystem _smokeParticles = null;

	/// <summary>
	/// Default burn length in seconds, used by the parameterless SetOnFire.
	/// </summary>
	[SerializeField] private float _burnTime = 1.0f;
	/// <summary>
	/// When true, Update never calls BurnUp itself, so the fire lasts until PutOutFire or an
	/// explicit BurnUp.
	/// </summary>
	[SerializeField] private bool _infiniteBurnTime = false;

	/// <summary>
	/// Dissolve value eased toward while on fire; BurnUp targets 1, and putting out or resetting
	/// targets 0.
	/// </summary>
	[SerializeField] private float _burnShaderMidValue = 0.1f;
	[SerializeField] private float _destroyDelay = 2.5f;

	/// <summary>
	/// BurnUp checks _destroyOnBurn before _resetOnBurn; with neither set the object stays Burnt
	/// and smokes.
	/// </summary>
	[SerializeField] private bool _destroyOnBurn = false;
	[SerializeField] private bool _resetOnBurn = false;
	[SerializeField] private bool _lightOnStart = false;

	[SerializeField] private List<Renderer> _renderers = null;

	[SerializeField] private Vector3 _buttonPromptOffset = Vector3.zero;

	[SerializeField] private List<GameEventTrigger> _lightEvents = new List<GameEventTrigger>();

	[SerializeField] private StudioEventEmitter _fireBurningLoop = null;

	// Properties
	public FlammableState flammableState { get; private set; }
	public SecureEvent burnStartEvent { get; private set; } = new SecureEvent();
	public SecureEvent burnEndEvent { get; private set; } = new SecureEvent();
	public Vector3 buttonPromptOffset { get { return _buttonPromptOffset; } }

	// Private
	private bool _fireHasOccurred = false;
	private float _burnTimer = 0.0f;
	private float _currentBurnShaderValue = 0.0f;
	private float _targetBurnShaderValue = 0.0f;
	private float _burnShaderValueVelocity = 0.0f;
	/// <summary>
	/// SmoothDamp time: 0.1 for quick ignition or cooling, raised to 0.75 by BurnUp so the final
	/// dissolve is slower.
	/// </summary>
	private float _burnShaderSmoothing = 0.1f;

	private float _currentBurnLength = 0.0f;

	private bool _collidersDisabled = false;
	/// <summary>
	/// Seconds spent Burnt, capped at 100; colliders go off once it passes 0.666.
	/// </summary>
	private float _colliderDelayTimer = 0.0f;

	#endregion

	#region Main Methods

	public void SetOnFire(float time)
	{
		// Lights only from Normal, so calls while burning or burnt do nothing and don't restart
		// the timer.
		if(flammableState == FlammableState.Normal)
		{
			_fireHasOccurred = true;

			flammableState = FlammableState.OnFire;
			_currentBurnLength = time;
			_burnTimer = 0.0f;

			burnStartEvent.Invoke();

			// Play only when not already playing, so a running effect isn't restarted.
			if (_fireParticles != null && !_fireParticles.isPlaying)
			{
				_fireParticles.Play();
			}

			if(_fireBurningLoop != null)
			{
				_fireBurningLoop.Play();
			}
			
			GameEventManager.Execute(_lightEvents);
			
			_targetBurnShaderValue = _burnShaderMidValue;
		}
	}

	[ContextMenu("Set On Fire")]
	public void SetOnFire()
	{
		SetOnFire(_burnTime);
	}

	[ContextMenu("Burn Up")]
	public void BurnUp()
	{
		// Only a burning object can burn up; Normal or Burnt objects ignore the call.
		if(flammableState == FlammableState.OnFire)
		{
			_targetBurnShaderValue = 1.0f;
			_burnShaderSmoothing = 0.75f;
			flammableState = FlammableState.Burnt;

			if(_fireParticles != null)
			{
				_fireParticles.Stop();
			}

			if (_fireBurningLoop != null)
			{
				_fireBurningLoop.Stop();
			}

			// Fires before the destroy, reset or smoke branch, so listeners always see state Burnt
			// at this point.
			burnEndEvent.Invoke();

			if(_destroyOnBurn)
			{
				// Play Smoke
				if (_smokeParticles != null)
				{
					_smokeParticles.Play();
					// Unparent the smoke so it keeps playing after _destroyRoot is destroyed; it
					// removes itself after 10 seconds.
					_smokeParticles.transform.parent = null;
					Destroy(_smokeParticles.gameObject, 10);
				}

				Destroy(_destroyRoot, _destroyDelay);
			}
			else if(_resetOnBurn)
			{
				// Reset returns straight to Normal with fast smoothing, so the dissolve eases back
				// to 0 and the object can be lit again.
				_burnShaderSmoothing = 0.1f;
				_targetBurnShaderValue = 0.0f;
				flammableState = FlammableState.Normal;
				_burnTimer = 0.0f;
			}
			else
			{
				if(_smokeParticles != null)
				{
					_smokeParticles.Play();
				}
			}
		}
	}

	[ContextMenu("Put Out Fire")]
	public void PutOutFire()
	{
		// Extinguishing only applies while burning; no end event fires and no smoke plays.
		if (flammableState == FlammableState.OnFire)
		{
			_targetBurnShaderValue = 0.0f;
			_burnShaderSmoothing = 0.1f;
			flammableState = FlammableState.Normal;

			if (_fireParticles != null)
			{
				_fireParticles.Stop();
			}

			if (_fireBurningLoop != null)
			{
				_fireBurningLoop.Stop();
			}
		}
	}

	#endregion

	#region Behaviour Methods

	void Start()
	{
		if(_destroyRoot == null)
		{
			_destroyRoot = gameObject;
		}

		if(_lightOnStart)
		{
			SetOnFire();
		}

		_currentBurnLength = _burnTime;
		
		// Every instance listens to the shared light and put-out events and reacts only when the
		// event's Flammable entry is this object.
		ScriptableObjectSingleton<GlobalReferences>.instance.lightFlammableEvent.AddListener(LightFlammableReceived);
		ScriptableObjectSingleton<GlobalReferences>.instance.putOutFlammableEvent.AddListener(PutOutFlammableReceived);
	}

	private void LightFlammableReceived(GameEventInfo gameEventInfo)
    {
		if (gameEventInfo.GetObject("Flammable") == this)
		{
			SetOnFire();
		}
	}

	private void PutOutFlammableReceived(GameEventInfo gameEventInfo)
	{
		if (gameEventInfo.GetObject("Flammable") == this)
		{
			PutOutFire();
		}
	}

	protected virtual void Update()
	{
		if(flammableState == FlammableState.OnFire)
		{
			_burnTimer += Mathf.MoveTowards(_colliderDelayTimer, 100, Time.deltaTime);

			// Reaching the current burn length burns the object up unless burn time is infinite.
			if(_burnTimer >= _currentBurnLength && _infiniteBurnTime == false)
			{
				BurnUp();
			}
		}
		else if(flammableState == FlammableState.Burnt)
		{
			_colliderDelayTimer = Mathf.MoveTowards(_colliderDelayTimer, 100, Time.deltaTime);

			if(_colliderDelayTimer > 0.666f)
			{
				DisableColliders();
			}
		}

		// Eases toward the target in every state, so put-out or reset values fade rather than
		// jump.
		_currentBurnShaderValue = Mathf.SmoothDamp(_currentBurnShaderValue, _targetBurnShaderValue, ref _burnShaderValueVelocity, _burnShaderSmoothing);

		if(_fireHasOccurred)
		{
			foreach (Renderer renderer in _renderers)
			{
				// Skip missing renderers and materials without a _Dissolve property.
				if (renderer != null && renderer.material.HasProperty("_Dissolve"))
				{
					renderer.material.SetFloat("_Dissolve", _currentBurnShaderValue);
				}
			}
		}
	}
	
	public virtual Vector3 GetTargetPosition()
	{
		return transform.position;
	}

	public virtual bool IsValidTarget()
	{
		// Only Normal objects are valid targets; burning or burnt ones are refused.
		if(flammableState == FlammableState.Burnt)
		{
			return false;
		}

		if(flammableState == FlammableState.OnFire)
		{
			return false;
		}

		return true;
	}

	void DisableColliders()
	{
		// Runs at most once per instance; later calls do nothing.
		if (_collidersDisabled == false)
		{
			_collidersDisabled = true;

			Collider[] localColliders = GetComponents<Collider>();
			Collider[] childColliders = GetComponentsInChildren<Collider>();

			foreach (Collider collider in localColliders)
			{
				collider.enabled = false;
			}

			foreach (Collider collider in childColliders)
			{
				collider.enabled = false;
			}
		}
	}

	#endregion

	#region Debug

	void OnDrawGizmosSelected()
	{
		DebugExtension.DrawPoint(transform.TransformPoint(_buttonPromptOffset), 1.0f);
	}

	#endregion
}
