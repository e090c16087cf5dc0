/*
 * Yes/no popup. Initialize registers it as HUD.currentPopup, picks which player's input reads it,
 * and adds a named time freeze. Update fades the buttons in after a short delay and reads confirm
 * or back. The first selection runs the matching GameEventTrigger list, and half a second later
 * the popup destroys itself, when OnDestroy releases the freeze. Suspend and Resume block and
 * reopen input without closing it.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class HUD_ChoicePopup : MonoBehaviour, ISuspendable
{
  [SerializeField]
  private Animator _animator;

  [SerializeField]
  private bool _usePlayer2Input;

  [SerializeField]
  private System.Collections.Generic.List<GameEventTrigger> _eventsOnYes;

  [SerializeField]
  private System.Collections.Generic.List<GameEventTrigger> _eventsOnNo;

  [SerializeField]
  private CanvasGroup[] _buttons;

  public SecureEvent initializedEvent { get; private set; } = new SecureEvent();

  public Actor parentActor { get; private set; }

  bool _selectionMade;
  /// <summary>
  /// Seconds of unscaled time before the buttons show and input is accepted.
  /// </summary>
  float _delayTimer = 0.3f;
  bool _canInteract = true;

  Actor_Input _input;

  float _destroyTimer = 0.5f;

  GameTimeFreeze _timeFreeze;

  public void Initialize(Actor newParentActor)
  {
    HUD.currentPopup = gameObject;

    parentActor = newParentActor;

    // Player 2 reads the popup only when asked for and present; otherwise the parent actor's input
    // is used.
    if (_usePlayer2Input && Actor_Player.players.Count > 1)
    {
      _input = Actor_Player.players[1].GetBehaviour<Actor_Input>();
    }
    else
    {
      _input = parentActor.GetBehaviour<Actor_Input>();
    }

    // Releases a freeze left by an earlier Initialize before adding a new one.
    if (_timeFreeze != null) { _timeFreeze.Destroy(); _timeFreeze = null; }

    if (_delayTimer > 0)
    {
      foreach (var item in _buttons)
      {
        if (item != null)
        {
          item.alpha = 0.0f;
        }
      }
    }

    _timeFreeze = new GameTimeFreeze("Popup");
    GameTime.AddTimeFreeze(_timeFreeze);

    _animator?.SetTrigger("Appear");

    initializedEvent.Invoke();
  }

  protected virtual void OnDestroy()
  {
    if (_timeFreeze != null) { _timeFreeze.Destroy(); _timeFreeze = null; }
  }

  void Update()
  {
    float goalAlpha = 1;

    if (_delayTimer > 0)
    {
      _delayTimer -= Time.unscaledDeltaTime;
      goalAlpha = 0.0f;
    }

    foreach (var item in _buttons)
    {
      if (item != null)
      {
        // Buttons fade at 3 alpha per second, about 0.33 s from hidden to shown.
        item.alpha = Mathf.MoveTowards(item.alpha, goalAlpha, Time.unscaledDeltaTime / 0.333f);
      }
    }

    if (_input != null)
    {
      // Renewed every frame, so character input stays blocked for the popup's whole life plus 5
      // frames.
      _input.DisableCharacterInputForFrames(5);

      if (CanMakeSelection())
      {
        if (_input.inputSystem_Menu.confirm.onDown)
        {
          Selected(true);
        }
        else if (_input.inputSystem_Menu.back.onDown)
        {
          Selected(false);
        }
      }
    }

    if (_selectionMade && _destroyTimer > 0.0f)
    {
      _destroyTimer -= Time.unscaledDeltaTime;

      if (_destroyTimer <= 0.0f)
      {
        Destroy(gameObject);
      }
    }
  }

  public bool CanMakeSelection()
  {
    if (!_canInteract) return false;
    if (_delayTimer > 0) return false;
    if (_selectionMade) return false;

    return true;
  }

  /// <summary>
  /// Guarded by CanMakeSelection, so only the first selection runs its events and starts the
  /// destroy timer.
  /// </summary>
  public void Selected(bool selectedYes)
  {
    if (CanMakeSelection())
    {
      if (_input != null) _input.DisableCharacterInputForFrames(5);

      _selectionMade = true;

      _animator?.SetTrigger("Disappear");

      if (selectedYes)
      {
        GameEventManager.Execute(_eventsOnYes);
      }
      else
      {
        GameEventManager.Execute(_eventsOnNo);
      }
    }
  }

  public void Suspend()
  {
    _canInteract = false;
  }

  public void Resume()
  {
    _canInteract = true;
  }
}
