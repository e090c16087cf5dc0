/*
 * Drives a radial alien picker on the HUD. The actor's Actor_Transformation opens and closes it
 * through selectionWheelEvent. While both the transformation's selectionWheelOpen and _wheelOpen
 * are set, Update turns the stick into an angle, asks each WheelElement whether the angle is in
 * its arc, and turns the selection ring to follow. Confirming either transforms the actor, flashes
 * a locked slot before closing, or just closes. The favorite buttons pin the hovered alien to a
 * direction. WheelElement is not a MonoBehaviour, so its animations run as coroutines on this
 * component, and CloseWheel's StopAllCoroutines halts them all.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using PRIDETIX.Common.Utility;

public class HUD_AlienSelectionWheel : HUD_Element
{
  /// <summary>
  /// SelectAlien and AssignFavorite index _transformation.aliens with the same index as this list,
  /// so both must be in the same order.
  /// </summary>
  [SerializeField]
  private System.Collections.Generic.List<WheelElement> _wheelElements;

  [SerializeField]
  private Image _selectionRing;

  [SerializeField]
  private RectTransform _ringsInner;

  [SerializeField]
  private RectTransform _ringsOuter;

  [SerializeField]
  private CanvasGroup _ringsGroup;

  [SerializeField]
  private Color _selectedColor;

  [SerializeField]
  private Color _lockedColor;

  public SecureEvent alienWheelOpenEvent = new SecureEvent();
  public SecureEvent alienWheelCloseEvent = new SecureEvent();
  public SecureEvent alienWheelSelectedEvent = new SecureEvent();

  Actor_Input _input;
  Actor_Transformation _transformation;
  Actor_Player _player;

  /// <summary>
  /// Stick angle in degrees, 0 up to 360, measured clockwise from straight up.
  /// </summary>
  float _currentAngle;
  /// <summary>
  /// Index of the last slot whose arc matched the stick; stays -1 after opening until the stick
  /// first passes the 0.85 threshold.
  /// </summary>
  int _hoverIndex = -1;
  /// <summary>
  /// Runs from 0 to 1 over 0.25 s of unscaled time after each open and drives the ring scale and
  /// alpha.
  /// </summary>
  float _fadeInTimer;
  /// <summary>
  /// Local open flag; CanDisplay and the input handling in Update depend on it alongside the
  /// transformation's own selectionWheelOpen.
  /// </summary>
  bool _wheelOpen;

  [System.Serializable]
  public class WheelElement
  {
    [SerializeField]
    private int _index;
    [SerializeField]
    private AlienData _data;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private RectTransform _elementParent;
    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private Image _innerFrameImage;
    [SerializeField]
    private Image _alienImage;
    [SerializeField]
    private Sprite _normalBGSprite;
    [SerializeField]
    private Sprite _highlightedBGSprite;
    [SerializeField]
    private Sprite _unlockedFrameSprite;
    [SerializeField]
    private Sprite _lockedFrameSprite;
    [SerializeField]
    private Sprite _alienSprite;
    [SerializeField]
    private Sprite _alienLockedSprite;
    [SerializeField]
    private Color _lockedColor;
    [SerializeField]
    private RectTransform _alienTransform;
    /// <summary>
    /// Arc bounds in degrees, x exclusive and y inclusive; for index 0, x is above y so the arc can
    /// wrap past 0.
    /// </summary>
    [SerializeField]
    private Vector2 _angleRange;
    [SerializeField]
    private AnimationCurve _selectionScaleCurve;

    public bool highlighted { get; private set; }
    public bool unlocked { get; private set; }
    public bool enabled { get; private set; }

    /// <summary>
    /// Highlight progress from 0 to 1, shared by all scale routines, so a reversed animation
    /// carries on from where the previous one stopped.
    /// </summary>
    float _highlightTimer;

    /// <summary>
    /// A non-null handle marks that animation as already started. UpdateElement clears the opposite
    /// handle when the highlight flips, so each flip starts one routine rather than a new one every
    /// frame.
    /// </summary>
    System.Collections.IEnumerator _fadeInRoutine;
    System.Collections.IEnumerator _scaleInRoutine;
    System.Collections.IEnumerator _scaleOutRoutine;
    System.Collections.IEnumerator _lockedRoutine;

    HUD_Element _parent;

    /// <summary>
    /// Called every frame while the wheel is open, but only reacts when highlighted changes. On, it
    /// drops any scale-out and starts either a scale-in (unlocked and enabled) or the locked
    /// bounce. Off, it stops the scale-in and the locked bounce and starts a scale-out from the
    /// current timer.
    /// </summary>
    public void UpdateElement()
    {
      if (highlighted)
      {
        if (_scaleInRoutine == null)
        {
          if (_scaleOutRoutine != null)
          {
            _parent.StopCoroutine(_scaleOutRoutine);
            _scaleOutRoutine = null;
          }

          if (unlocked && enabled)
          {
            _scaleInRoutine = ScaleRoutine(_highlightTimer, 1.0f);
            _parent.StartCoroutine(_scaleInRoutine);
          }
          else
          {
            // LockedRoutine stores its first ScaleRoutine in _scaleInRoutine before its first
            // yield. StartCoroutine runs it up to that yield immediately, so the guard above
            // already blocks a restart next frame.
            _lockedRoutine = LockedRoutine();
            _parent.StartCoroutine(_lockedRoutine);
          }
        }
      }
      else
      {
        if (_scaleOutRoutine == null)
        {
          if (_scaleInRoutine != null)
          {
            _parent.StopCoroutine(_scaleInRoutine);
            _scaleInRoutine = null;
          }

          _scaleOutRoutine = ScaleRoutine(_highlightTimer, 0.0f);
          _parent.StartCoroutine(_scaleOutRoutine);
        }

        if (_lockedRoutine != null)
        {
          _parent.StopCoroutine(_lockedRoutine);
          _lockedRoutine = null;
        }
      }

      // Locked or disabled slots keep the normal background even while hovered.
      if (unlocked && enabled)
      {
        _backgroundImage.sprite = highlighted ? _highlightedBGSprite : _normalBGSprite;
      }
    }

    /// <summary>
    /// Moves _highlightTimer toward goal at 15 units per second of scaled time, so 0 to 1 takes
    /// about 0.067 s. The curve output goes through LerpUnclamped, so curve values past 1 overshoot
    /// the 1.1 slot scale and 1.25 alien scale.
    /// </summary>
    System.Collections.IEnumerator ScaleRoutine(float start, float goal)
    {
      _highlightTimer = start;

      // MoveTowards lands exactly on goal, so this loop ends.
      while (!Mathf.Approximately(_highlightTimer, goal))
      {
        _highlightTimer = Mathf.MoveTowards(_highlightTimer, goal, Time.deltaTime * 15.0f);

        _elementParent.localScale = Vector3.one * Mathf.LerpUnclamped(1.0f, 1.1f, _selectionScaleCurve.Evaluate(_highlightTimer));
        _alienTransform.localScale = Vector3.one * Mathf.LerpUnclamped(1.0f, 1.25f, _selectionScaleCurve.Evaluate(_highlightTimer));

        yield return null;
      }
    }

    /// <summary>
    /// Locked bounce: rises from rest to 0.75 of the highlight, then settles back to 0.25, so a
    /// locked slot reacts to hover less than an unlocked one. Each step is awaited, so the second
    /// starts only once the first reaches its goal.
    /// </summary>
    System.Collections.IEnumerator LockedRoutine()
    {
      _scaleInRoutine = ScaleRoutine(0.0f, 0.75f);
      yield return _parent.StartCoroutine(_scaleInRoutine);

      _scaleInRoutine = ScaleRoutine(0.75f, 0.25f);
      yield return _parent.StartCoroutine(_scaleInRoutine);
    }

    /// <summary>
    /// Staggered appear. It waits index * 0.025 s of scaled time (slot 4 waits 0.1 s), then
    /// advances 10 units per unscaled second, about 0.1 s. Meanwhile it grows the slot from 0.75 to
    /// 1, and the same curve value sets its alpha.
    /// </summary>
    System.Collections.IEnumerator FadeInRoutine()
    {
      yield return new WaitForSeconds(_index * 0.025f);

      float timer = 0.0f;
      while (timer < 1.0f)
      {
        timer += Time.unscaledDeltaTime * 10.0f;

        _elementParent.localScale = Vector3.one * Mathf.LerpUnclamped(0.75f, 1.0f, _selectionScaleCurve.Evaluate(timer));
        _canvasGroup.alpha = _selectionScaleCurve.Evaluate(timer);

        yield return null;
      }
    }

    /// <summary>
    /// Flashes the inner frame and alien image between _lockedColor and red twice, running both
    /// images in parallel and awaiting only the alien image. Then it calls callback if one was
    /// given; SelectAlien passes CloseWheel.
    /// </summary>
    public System.Collections.IEnumerator Locked(System.Action callback)
    {
      _parent.StartCoroutine(UIAnimations.LerpColor(_innerFrameImage, AnimationCurves.instance.pingPong, _lockedColor, Color.red, 5));
      yield return _parent.StartCoroutine(UIAnimations.LerpColor(_alienImage, AnimationCurves.instance.pingPong, _lockedColor, Color.red, 5));

      _parent.StartCoroutine(UIAnimations.LerpColor(_innerFrameImage, AnimationCurves.instance.pingPong, _lockedColor, Color.red, 5));
      yield return _parent.StartCoroutine(UIAnimations.LerpColor(_alienImage, AnimationCurves.instance.pingPong, _lockedColor, Color.red, 5));

      if (callback != null) callback();
    }

    /// <summary>
    /// Stores the coroutine host that UpdateElement and the other routines use, so it must run
    /// before them. It also hides the slot, clears its scale and highlight, and restarts the
    /// fade-in.
    /// </summary>
    public void ResetElement(HUD_Element parent)
    {
      _parent = parent;

      _highlightTimer = 0.0f;
      _canvasGroup.alpha = 0.0f;
      _elementParent.localScale = Vector3.one;
      _alienTransform.localScale = Vector3.one;

      highlighted = false;

      if (_fadeInRoutine != null) _parent.StopCoroutine(_fadeInRoutine);
      _fadeInRoutine = FadeInRoutine();
      _parent.StartCoroutine(_fadeInRoutine);
    }

    /// <summary>
    /// Refreshes lock visuals from the static unlock and enable tables keyed by this slot's
    /// AlienData. enabled is read only for unlocked aliens and otherwise keeps its earlier value;
    /// every check of it here also tests unlocked. An unlocked but disabled slot shows the normal
    /// sprite tinted with _lockedColor inside the locked frame.
    /// </summary>
    public void SetLockState(Actor_Transformation transformation)
    {
      unlocked = Actor_Transformation.aliensUnlocked[_data];

      _alienImage.sprite = unlocked ? _alienSprite : _alienLockedSprite;
      _alienImage.color = unlocked ? Color.white : _lockedColor;

      _innerFrameImage.sprite = unlocked ? _unlockedFrameSprite : _lockedFrameSprite;
      _innerFrameImage.color = Color.white;

      if (unlocked)
      {
        enabled = Actor_Transformation.aliensEnabled[_data];

        if (!enabled)
        {
          _alienImage.color = _lockedColor;
          _innerFrameImage.sprite = _lockedFrameSprite;
        }
      }
    }

    /// <summary>
    /// Example for slot 0 with an arc of (337.5, 22.5): 350 and 10 match through the OR, 22.5
    /// matches, and 337.5 does not. Other slots need x &lt; angle &lt;= y, so (22.5, 67.5) matches
    /// 45.
    /// </summary>
    public void SetHighlighted(float inputAngle)
    {
      highlighted = false;

      if (_index == 0)
      {
        if (inputAngle > _angleRange.x || inputAngle <= _angleRange.y)
        {
          highlighted = true;
        }
      }
      else
      {
        if (inputAngle > _angleRange.x && inputAngle <= _angleRange.y)
        {
          highlighted = true;
        }
      }
    }
  }

  /// <summary>
  /// Caches the actor's input, transformation and player behaviours, each tested for null before it
  /// is used. The wheel opens and closes only through the transformation's selectionWheelEvent.
  /// </summary>
  public override void AssignActorBehaviours()
  {
    base.AssignActorBehaviours();

    _input = _currentActor.GetBehaviour<Actor_Input>();
    _transformation = _currentActor.GetBehaviour<Actor_Transformation>();
    _player = _currentActor.GetBehaviour<Actor_Player>();

    if (_transformation != null)
    {
      _transformation.selectionWheelEvent.AddListener(SelectWheelEventReceived);
      _transformation.alienLockChangedEvent.AddListener(AlienStatesChangedReceived);
    }
  }

  void Start()
  {
    CloseWheel();
  }

  protected override void Update()
  {
    base.Update();

    // Moves at 4 per unscaled second, so the ring intro finishes in 0.25 s even when time is
    // scaled down.
    _fadeInTimer = Mathf.MoveTowards(_fadeInTimer, 1.0f, Time.unscaledDeltaTime / 0.25f);

    // The inner ring grows from 0.75 and the outer ring shrinks from 1.25, so both meet at scale
    // 1.
    _ringsInner.localScale = Vector3.one * Mathf.LerpUnclamped(0.75f, 1.0f, _fadeInTimer);
    _ringsOuter.localScale = Vector3.one * Mathf.LerpUnclamped(1.25f, 1.0f, _fadeInTimer);

    _ringsGroup.alpha = Mathf.Lerp(0, 1, _fadeInTimer);

    if (_transformation != null && _transformation.selectionWheelOpen)
    {
      if (_wheelOpen)
      {
        if (_input != null)
        {
          // Below 0.85 the last hover and ring angle are kept, so letting go of the stick does not
          // drop the selection.
          if (_input.inputSystem_Character.alienSelectionWheelAxis.axis.magnitude > 0.85f)
          {
            // Atan2(x, y) puts 0 at stick-up and grows clockwise: right gives 90, down 180, and
            // left -90, which Repeat turns into 270.
            _currentAngle = Mathf.Repeat((Mathf.Atan2(_input.inputSystem_Character.alienSelectionWheelAxis.axis.x, _input.inputSystem_Character.alienSelectionWheelAxis.axis.y) * Mathf.Rad2Deg), 360);

            // If arcs overlap, the highest index wins; if none matches, _hoverIndex keeps its
            // previous value.
            for (int i = 0; i < _wheelElements.Count; i++)
            {
              WheelElement element = _wheelElements[i];
              element.SetHighlighted(_currentAngle);

              if (element.highlighted) _hoverIndex = i;
            }

            // UI z rotation runs counterclockwise, so the angle is negated to follow the clockwise
            // stick angle.
            _selectionRing.rectTransform.localEulerAngles = new Vector3(0.0f, 0.0f, -_currentAngle);
            _selectionRing.color = _wheelElements[_hoverIndex].unlocked && _wheelElements[_hoverIndex].enabled ? _selectedColor : _lockedColor;
          }

          // The else-if chain handles one button per frame; selecting wins over the favorites and
          // back.
          if (_input.inputSystem_Character.selectAlienOnWheel.onDown)
          {
            SelectAlien();
          }
          else if (_input.inputSystem_Character.favoriteLeft.onDown)
          {
            AssignFavorite(Actor_Transformation.FavoriteDirection.Left);
          }
          else if (_input.inputSystem_Character.favoriteRight.onDown)
          {
            AssignFavorite(Actor_Transformation.FavoriteDirection.Right);
          }
          else if (_input.inputSystem_Character.favoriteUp.onDown)
          {
            AssignFavorite(Actor_Transformation.FavoriteDirection.Up);
          }
          else if (_input.inputSystem_Character.favoriteDown.onDown)
          {
            AssignFavorite(Actor_Transformation.FavoriteDirection.Down);
          }
          else if (_input.inputSystem_Menu.back.onDown)
          {
            CloseWheel();
          }
        }

        // Runs after the highlight pass, so each slot reacts in the same frame the hover changes.
        foreach (WheelElement element in _wheelElements)
        {
          element.UpdateElement();
        }
      }
    }
  }

  void SelectWheelEventReceived(bool open)
  {
    if (open)
    {
      OpenWheel();
    }
    else
    {
      CloseWheel();
    }
  }

  /// <summary>
  /// Compares the hovered alien with the current transformation. The current alien, no hover, or no
  /// transformation just closes the wheel. A locked or disabled slot flashes and then closes
  /// through the Locked callback. Only a valid new alien starts SelectAlienRoutine.
  /// </summary>
  void SelectAlien()
  {
    if (_hoverIndex >= 0 && _transformation != null)
    {
      if (_transformation.aliens[_hoverIndex] != _transformation.currentTransformation.alienData)
      {
        if (!_wheelElements[_hoverIndex].enabled || !_wheelElements[_hoverIndex].unlocked)
        {
          StartCoroutine(_wheelElements[_hoverIndex].Locked(CloseWheel));
        }
        else
        {
          StartCoroutine(SelectAlienRoutine());
        }
      }
      else
      {
        CloseWheel();
      }
    }
    else
    {
      CloseWheel();
    }
  }

  /// <summary>
  /// Reads the target alien before anything changes, then clears _wheelOpen directly instead of
  /// calling CloseWheel. So alienWheelCloseEvent and SelectionWheelClosed are not raised here, and
  /// alienWheelSelectedEvent is raised instead. Resetting the slots hides them all at once.
  /// </summary>
  System.Collections.IEnumerator SelectAlienRoutine()
  {
    AlienData hoverData = _transformation.aliens[_hoverIndex];

    _wheelOpen = false;

    _input?.DisableCharacterInputForFrames(5);

    _ringsGroup.alpha = 0.0f;

    foreach (WheelElement element in _wheelElements)
    {
      element.ResetElement(this);
    }

    alienWheelSelectedEvent.Invoke();

    // When isBen is set, the transform waits 0.7 s of real time after the selected event.
    if (_transformation.isBen)
    {
      yield return new WaitForSecondsRealtime(0.7f);
    }

    // The lead player gets transformationPrefab unless forceKevin is set; any other player gets
    // transformationPrefabKevin. With no player behaviour, no transform happens.
    if (_player != null)
    {
      if (_player.isLeadPlayer && !ScriptableObjectSingleton<ApplicationConfigData>.instance.forceKevin)
      {
        _transformation.TransformActor(hoverData.transformationPrefab, true);
      }
      else
      {
        _transformation.TransformActor(hoverData.transformationPrefabKevin, true);
      }
    }
  }

  /// <summary>
  /// Only enabled and unlocked aliens can be favorited, checked against the static tables rather
  /// than the slot's cached flags.
  /// </summary>
  void AssignFavorite(Actor_Transformation.FavoriteDirection direction)
  {
    if (_hoverIndex >= 0 && _transformation != null)
    {
      AlienData hoverData = _transformation.aliens[_hoverIndex];

      if (Actor_Transformation.aliensEnabled[hoverData] && Actor_Transformation.aliensUnlocked[hoverData])
      {
        _transformation.AssignFavorite(hoverData, direction);
      }
    }
  }

  /// <summary>
  /// Ignored while already open. Resetting hover, angle and fade timer restarts the ring intro and
  /// leaves no slot hovered until the stick moves.
  /// </summary>
  void OpenWheel()
  {
    if (!_wheelOpen)
    {
      _wheelOpen = true;
      _hoverIndex = -1;
      _currentAngle = 0.0f;
      _fadeInTimer = 0.0f;

      _ringsGroup.alpha = 0.0f;

      foreach (WheelElement element in _wheelElements)
      {
        element.ResetElement(this);
        // SetLockState runs after ResetElement, so every open shows the current unlock data.
        element.SetLockState(_transformation);
      }

      alienWheelOpenEvent.Invoke();
    }
  }

  /// <summary>
  /// Ignored while closed, so repeated calls raise the close event at most once per open.
  /// </summary>
  void CloseWheel()
  {
    if (_wheelOpen)
    {
      _wheelOpen = false;

      // Blocks character input for 5 frames after the wheel closes.
      _input?.DisableCharacterInputForFrames(5);

      _transformation?.SelectionWheelClosed();

      // Also stops every WheelElement routine, since they run on this component, plus any running
      // SelectAlienRoutine or Locked flash.
      StopAllCoroutines();

      alienWheelCloseEvent.Invoke();
    }
  }

  void AlienStatesChangedReceived()
  {
  }

  public override bool CanDisplay()
  {
    // Hidden whenever the local open flag is false, before the base rules are checked.
    if (!_wheelOpen) return false;
    return base.CanDisplay();
  }
}
