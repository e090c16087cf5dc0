using UnityEngine;
using UnityEngine.UI;
using PRIDETIX.Common.Utility;

/// <summary>
/// Represents a single health bar for an enemy that is placed on screen
/// </summary>
public class HUD_EnemyHealthBar : MonoBehaviour
{
	[SerializeField] private CanvasGroup _fader = null;
	[SerializeField] private Slider _bar = null;
	[SerializeField] private Slider _damageBar = null;
	[SerializeField] private RectTransform _crit = null;
	[SerializeField] private AnimationCurve _critCurve = null;


	//The damagebar has a slight delay before following below,
	//to let the player know how much health they exactly have left (kind of artificial damage numbers) 
	private float _damageBarDelay = 0.6f;

	//When a crit hits, we activate a little aesthetic animation
	private float _critAnimationTimer = 10f;

	private bool _initialized = false;
	private Actor_HealthAndDeath _healthAndDeath = null;
	private Camera _gameCamera = null;
	private RectTransform _parent = null;
	private bool _behindCamera = false;

	private RectTransform _rectTransform = null;

	//The damagebar is filled from our most recent health value to our current health, and uses this value as a reference
	private float _mostRecentHealthValue = 0f;
	private float _timeSinceDamaged = 0f;

	public Actor parentActor { get; private set; }
	public SecureEvent destroyEvent { get; private set; } = new SecureEvent();


    /// <summary>
    /// Initializes a new health bar, with reference to an actor that it represents, a game camera which maps actor positions to screen, and a rect transform beneath which all health bars are parented
    /// </summary>
	public void Initialize(Actor actor, Camera gameCamera, RectTransform parent)
	{
		parentActor = actor;
		_initialized = true;
		_healthAndDeath = actor.GetBehaviour<Actor_HealthAndDeath>();
		_fader.alpha = 0f;
		_gameCamera = gameCamera;
		_parent = parent;
		_rectTransform = GetComponent<RectTransform>();
		// This starts far past the 7.5 s visibility window and the damage bar delay, so a new bar
		// stays hidden until its first hit.
		_timeSinceDamaged = 100f;
		// The crit icon starts hidden. _critAnimationTimer rests at 10, above the 2 s window in
		// which the scale is animated.
		_crit.localScale = Vector3.zero;

        if (_healthAndDeath != null)
        {
			//Act upon damage and dot events
			_healthAndDeath.damageEvent.AddListener(DamageReceived);
			_healthAndDeath.dotEvent.AddListener(DotReceived);
        }
	}


    /// <summary>
    /// Returns true if this element is visible on screen
    /// </summary>
	private bool IsVisible()
	{
        if (!_initialized) { return false; }
        if (parentActor == null) { return false; }
        if (!_healthAndDeath.hasBeenDamaged) { return false; }
        // The bar fades out once 7.5 s pass after the last damage or dot tick.
        if (_timeSinceDamaged > 7.5f) { return false; }
        if (_behindCamera) { return false; }
        // Enemies more than 30 world units from the camera get no bar.
        if (Vector3.Distance(_gameCamera.transform.position, parentActor.transform.position) > 30f) { return false; }
        
        return true;
	}


    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
	private void Update()
	{
        if (IsVisible())
        {
			// Fades in over 0.25 s and out over 0.5 s, because the alpha step per second is 1 /
			// duration.
			_fader.alpha = Mathf.MoveTowards(_fader.alpha, 1f, Time.deltaTime / 0.25f);
        }
        else
        {
			_fader.alpha = Mathf.MoveTowards(_fader.alpha, 0f, Time.deltaTime / 0.5f);
        }


        //I'm keeping these separate so I can still use them for animating them off even when actor is destroyed (?)
        if (_healthAndDeath != null)
        {
			//Slight offset since we dont display health at all when we're below a certain threshold
			float offset = 0.025f;
			
			// At zero health the offset is dropped so an empty bar reads fully empty. Otherwise a
			// sliver of 0.025 stays visible down to the lowest health.
			if (_healthAndDeath.currentHealth <= 0.0001f)
			{
				offset = 0f;
			}

			_timeSinceDamaged = Mathf.MoveTowards(_timeSinceDamaged, 100f, Time.deltaTime);

			_bar.value = ExtraMath.Map(_healthAndDeath.currentHealth, 0f, _healthAndDeath.maxHealth, offset, 1f);

			if (_timeSinceDamaged > _damageBarDelay)
			{
				// After the delay the damage bar eases toward the health bar, trailing it by 0.01
				// so a thin edge stays visible.
				_damageBar.value = Mathf.Lerp(_damageBar.value, _bar.value - 0.01f, Time.deltaTime * 16f);
			}
			else
			{
				// Within the delay the damage bar holds at the pre-hit health, showing the chunk
				// just lost.
				_damageBar.value = ExtraMath.Map(_mostRecentHealthValue, 0f, _healthAndDeath.maxHealth, offset, 1f);
			}
        }


        //Map actor to UI position to display over their head
        if (_gameCamera != null && _parent != null && parentActor != null)
        {
            Vector3 viewportPoint = _gameCamera.WorldToViewportPoint(parentActor.transform.position + Vector3.up * 2f);

            // A negative viewport z means the point is behind the camera. Alpha is zeroed at once
            // instead of fading, and IsVisible reads the flag on the next frame.
            if (viewportPoint.z < 0f) 
            {
				_fader.alpha = 0f;
                _behindCamera = true; 
            }
            else
            {
				_behindCamera = false;
            }

            // Viewport 0..1 becomes an offset from the parent's centre. For example, x 0.75 on an
            // 800 wide parent gives 600 - 400 = 200.
            viewportPoint.x *= _parent.rect.width;
            viewportPoint.x -= _parent.rect.width / 2f;

            viewportPoint.y *= _parent.rect.height;
            viewportPoint.y -= _parent.rect.height / 2f;

            _rectTransform.anchoredPosition = new Vector2(viewportPoint.x, viewportPoint.y);
        }


        //Pop icon when crit has been hit
        _critAnimationTimer = Mathf.MoveTowards(_critAnimationTimer, 10f, Time.deltaTime / 1f);

        // The timer climbs back to 10 at one unit per second, so the curve plays for the first 2 s
        // after a crit. LerpUnclamped lets the curve push the scale past 1.
        if (_critAnimationTimer < 2f)
        {
			_crit.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, _critCurve.Evaluate(_critAnimationTimer));
        }
	}


    /// <summary>
    /// Called when we receive a dot event (a dot did something)
    /// </summary>
    private void DotReceived(float amount)
    {
        // The pre-hit health is captured only after the previous hit has settled. Rapid hits
        // therefore keep the damage bar anchored at the health before the first of them.
        if (_timeSinceDamaged > _damageBarDelay)
        {
			// Current health plus the tick amount is taken as the health before this tick.
			_mostRecentHealthValue = _healthAndDeath.currentHealth + amount;
        }

		_timeSinceDamaged = 0f;
    }


    /// <summary>
    /// Called when we receive a damage event (we got hurt)
    /// </summary>
    private void DamageReceived(DamageInfo damageInfo)
    {
        // Same anchoring rule as dot ticks.
        if (_timeSinceDamaged > _damageBarDelay)
        {
			_mostRecentHealthValue = _healthAndDeath.currentHealth + damageInfo.amount;
        }

		_timeSinceDamaged = 0f;

        //crit!
        if (damageInfo.crit)
        {
			_critAnimationTimer = 0f;
        }
    }


}
