/*
 * Slides a coin counter into view whenever coins are added. The coinsAddedEvent listener resets a
 * timer and runs the collect events. Update keeps the box and save icon out for 3 s after the last
 * addition, then slides them back along the same curve.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class HUD_Coins : HUD_Element
{
  [SerializeField]
  private TextMeshProUGUI _coinText;

  [SerializeField]
  private RectTransform _coinBox;

  [SerializeField]
  private RectTransform _saveIcon;

  [SerializeField]
  private AnimationCurve _motionCurve;

  [SerializeField]
  private Vector2 _motionRange;

  [SerializeField]
  private Vector2 _saveIconRange;

  [SerializeField]
  private System.Collections.Generic.List<GameEventTrigger> _collectEvents;

  float _timeSinceCoinsAdded;
  float _currentPosition;

  void CoinsAddedReceived(int amount)
  {
    _timeSinceCoinsAdded = 0.0f;
    GameEventManager.Execute(_collectEvents);
  }

  void Start()
  {
    // Starts past the 3 s window, so the box begins hidden.
    _timeSinceCoinsAdded = 10.0f;

    Coins.coinsAddedEvent.AddListener(CoinsAddedReceived);
  }

  protected override void Update()
  {
    base.Update();

    if (_timeSinceCoinsAdded < 3.0f)
    {
      // The text refreshes only while the box is out.
      _coinText.text = Coins.coins.ToString();
      // Each slide takes 0.333 s; both elements share _currentPosition, so they move together.
      _currentPosition = Mathf.MoveTowards(_currentPosition, 1.0f, Time.deltaTime / 0.333f);
    }
    else
    {
      _currentPosition = Mathf.MoveTowards(_currentPosition, 0.0f, Time.deltaTime / 0.333f);
    }

    _timeSinceCoinsAdded = Mathf.MoveTowards(_timeSinceCoinsAdded, 10.0f, Time.deltaTime);

    _coinBox.anchoredPosition = new Vector2(_coinBox.anchoredPosition.x, Mathf.LerpUnclamped(_motionRange.x, _motionRange.y, _motionCurve.Evaluate(_currentPosition)));
    _saveIcon.anchoredPosition = new Vector2(_saveIcon.anchoredPosition.x, Mathf.LerpUnclamped(_saveIconRange.x, _saveIconRange.y, _motionCurve.Evaluate(_currentPosition)));
  }
}
