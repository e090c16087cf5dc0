/*
 * Shows the actor's current interaction prompt on screen. Each frame it projects the prompt's
 * world position into canvas space, swaps in the device's button icon, and tracks how long no
 * prompt has existed so the animator's Present flag can hide the image. Prompts marked
 * stickToScreenEdge are clamped to a 175-unit circle with an arrow; others pulse in place. When
 * the prompt object changes, the press listener moves to the new prompt and the animator
 * controller switches for spam prompts.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using PRIDETIX.Common.Utility;

public class HUD_ButtonPrompt : HUD_Element
{
  [SerializeField]
  private Image _buttonImage;

  [SerializeField]
  private Image _arrowImage;

  [SerializeField]
  private Animator _animator;

  [SerializeField]
  private RuntimeAnimatorController _animationControllerNormal;

  [SerializeField]
  private RuntimeAnimatorController _animationControllerSpam;

  [SerializeField]
  private RectTransform _canvasRectTransform;

  Actor_Input _input;
  Actor_ButtonPrompt _buttonPrompt;
  Actor_Conversation _conversation;
  ButtonPrompt _lastButtonPrompt;
  /// <summary>
  /// Seconds since a prompt last existed, capped at 10; Present is true only below 0.1.
  /// </summary>
  float _timeWithoutPrompt;
  Vector3 _mostRecentWorldPosition;

  public override void Initialize(HUD newParentHud)
  {
    base.Initialize(newParentHud);

    // Starts at the cap, so the image stays hidden until a prompt appears.
    _timeWithoutPrompt = 10.0f;
  }

  public override void AssignActorBehaviours()
  {
    base.AssignActorBehaviours();

    _input = _currentActor.GetBehaviour<Actor_Input>();
    _buttonPrompt = _currentActor.GetBehaviour<Actor_ButtonPrompt>();
    _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
  }

  public override bool CanDisplay()
  {
    if (_conversation != null)
    {
      // Hidden while a conversation has stopped gameplay.
      if (_conversation.gameplayStopped) return false;
    }

    return base.CanDisplay();
  }

  protected override void Update()
  {
    base.Update();

    PositionAndScaleImage();
    SetButtonImage();

    UpdateActiveState();
    UpdateAnimation();
  }

  /// <summary>
  /// Resets to 0 whenever a prompt exists and otherwise climbs one per second, so Present stays on
  /// for 0.1 s after the prompt goes away.
  /// </summary>
  void UpdateActiveState()
  {
    if (_buttonPrompt != null)
    {
      if (_buttonPrompt.currentButtonPrompt == null)
      {
        _timeWithoutPrompt = Mathf.MoveTowards(_timeWithoutPrompt, 10.0f, Time.deltaTime);
      }
      else
      {
        _timeWithoutPrompt = 0.0f;
      }
    }
  }

  void PositionAndScaleImage()
  {
    if (_buttonPrompt != null)
    {
      if (_buttonPrompt.buttonActive)
      {
        _mostRecentWorldPosition = _buttonPrompt.currentButtonPrompt.position;
        // Viewport x and y run 0 to 1 across the screen; z is negative for points behind the
        // camera.
        Vector3 viewportPosition = _parentHud.currentCamera.WorldToViewportPoint(_mostRecentWorldPosition);

        if (_buttonPrompt.currentButtonPrompt.stickToScreenEdge)
        {
          bool inverted = false;
          // For points behind the camera, x and y are negated and the inverted flag forces the
          // icon onto the edge below.
          if (viewportPosition.z < 0)
          {
            inverted = true;
            viewportPosition.x = -viewportPosition.x;
            viewportPosition.y = -viewportPosition.y;
          }

          // Convert for canvas space.
          viewportPosition.x *= _canvasRectTransform.rect.width;
          // Turns viewport units into an offset from the canvas centre: with width 1920, viewport
          // x 0.75 gives 1440 - 960 = 480.
          viewportPosition.x -= _canvasRectTransform.rect.width / 2.0f;
          viewportPosition.y *= _canvasRectTransform.rect.height;
          viewportPosition.y -= _canvasRectTransform.rect.height / 2.0f;

          float camDist = new Vector2(viewportPosition.x, viewportPosition.y).magnitude;
          Vector2 normal = new Vector2(viewportPosition.x, viewportPosition.y) / camDist;

          float angle = Mathf.Atan2(normal.y, normal.x);

          // Example: an offset of (300, 400) lies 500 away, beyond 175, so the icon moves to (105,
          // 140) and the arrow turns to 53.13 - 90 = -36.87 degrees.
          float clamp = 175.0f;
          if (camDist > clamp || inverted)
          {
            viewportPosition.x = normal.x * clamp;
            viewportPosition.y = normal.y * clamp;
            _arrowImage.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, (angle * Mathf.Rad2Deg) - 90);
            _arrowImage.enabled = true;
          }
          else
          {
            _arrowImage.enabled = false;
          }

          _buttonImage.rectTransform.anchoredPosition = viewportPosition;
        }
        else
        {
          _arrowImage.enabled = false;

          // Behind the camera the icon keeps its last position.
          if (viewportPosition.z > 0)
          {
            // Convert for canvas space
            viewportPosition.x *= _canvasRectTransform.rect.width;
            viewportPosition.x -= _canvasRectTransform.rect.width / 2.0f;
            viewportPosition.y *= _canvasRectTransform.rect.height;
            viewportPosition.y -= _canvasRectTransform.rect.height / 2.0f;

            _buttonImage.rectTransform.anchoredPosition = viewportPosition;
          }

          // Pulses between 0.875 and 1.125 with sin(Time.time * 8), about one cycle every 0.79 s.
          _buttonImage.transform.localScale = Vector3.one * ExtraMath.Map(Mathf.Sin(Time.time * 8.0f), -1.0f, 1.0f, 0.875f, 1.125f);
        }
      }
      else
      {
        _arrowImage.enabled = false;
      }
    }
  }

  void SetButtonImage()
  {
    // Empty button IDs leave the previous sprite in place.
    if (_buttonPrompt != null && _buttonPrompt.buttonActive && _input != null && !string.IsNullOrEmpty(_buttonPrompt.currentButtonPrompt.buttonID))
    {
      _buttonImage.sprite = _input.inputSystem_Character.deviceIndexPair.inputDeviceData.GetDeviceButtonIcon(_buttonPrompt.currentButtonPrompt.buttonID);
    }
  }

  void UpdateAnimation()
  {
    // Runs only when the prompt object changes, so each prompt gets one listener, and the old
    // prompt's listener is removed so its presses no longer reach this animator.
    if (_buttonPrompt != null && _lastButtonPrompt != _buttonPrompt.currentButtonPrompt)
    {
      if (_lastButtonPrompt != null)
      {
        _lastButtonPrompt.buttonPressedEvent.RemoveListener(PressReceived);
      }

      _lastButtonPrompt = _buttonPrompt.currentButtonPrompt;

      if (_buttonPrompt.currentButtonPrompt != null)
      {
        _buttonPrompt.currentButtonPrompt.buttonPressedEvent.AddListener(PressReceived);

        if (_buttonPrompt.currentButtonPrompt.spammer)
        {
          _animator.runtimeAnimatorController = _animationControllerSpam;
        }
        else
        {
          _animator.runtimeAnimatorController = _animationControllerNormal;
        }
      }
    }

    _animator.SetBool("Present", _timeWithoutPrompt < 0.1f);
  }

  void PressReceived()
  {
    // Spam prompts never fire the Press trigger.
    if (!_buttonPrompt.currentButtonPrompt.spammer) _animator.SetTrigger("Press");
  }
}
