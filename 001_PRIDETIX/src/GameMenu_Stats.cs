/*
 * Drives the stats page of the game menu. Three zone panels, the serialized forest one plus two
 * clones made at runtime, get their zone's header and counts when the page opens. On every update
 * the page scrolls their shared content rect from menu input. Initialize must run first, since it
 * creates the mountain and city panels, takes the first player's input and records the content
 * position that scrolling starts from. Scrolling keeps a target y, clamped to the overflow height,
 * eases the content towards it and mirrors the result on the optional scrollbar.
 */
using UI = UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using PRIDETIX.Common.Gameplay;
using UnityEngine;
using PRIDETIX.Common.Input;
using PRIDETIX.Common.Audio;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Input.Prompts;

using ExtraMath = PRIDETIX.Common.Utility.ExtraMath;
using PRIDETIX.Common.Utility;
using CameraFade = GlobalReferences.CameraFade;
using Object = UnityEngine.Object;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using PRIDETIX.Texto;

using TMPro;

public class GameMenu_Stats : GameMenuPage
{
    #region Values

    [SerializeField]
    private float
        _scrollSpeed,
        _smoothSpeed;

    [SerializeField]
    private Sprite _headerSpriteForest;

    [SerializeField]
    private TextoData _headerTextosForest;

    [SerializeField]
    private Sprite _headerSpriteMoutain;

    [SerializeField]
    private TextoData _headerTextosMountain;

    [SerializeField]
    private Sprite _headerSpriteCity;

    [SerializeField]
    private TextoData _headerTextosCity;

    [SerializeField]
    private GameMenu_StatZone _forestZone;

    [SerializeField]
    private GameMenu_ScrollBar _scrollbar;

    /// <summary>
    /// Clones of _forestZone made in Initialize; null until then.
    /// </summary>
    private GameMenu_StatZone _mountainZone, _cityZone;

    private Actor_Input _input;

    private RectTransform _content;

    private Vector2 _targetPos;

    private float _maxScroll;

    #endregion

    #region RiS

    public override void Initialize(GameMenu parentGameMenu, int alignmentIndex)
    {
        base.Initialize(parentGameMenu, alignmentIndex);

        // Create New Zones
        _mountainZone = Instantiate(_forestZone, _forestZone.transform.parent);
        // Both clones share the forest panel's parent, which is the content rect that gets
        // scrolled.
        _cityZone = Instantiate(_forestZone, _forestZone.transform.parent);

        // At least one player must exist when the page is initialized.
        _input = Actor_Player.players[0].GetBehaviour<Actor_Input>();
        _content = (RectTransform)_forestZone.transform.parent;
        _targetPos = _content.anchoredPosition;
    }

    public override void Open()
    {
        _forestZone.Populate(MissionData.MissionZone.Forest, _headerSpriteForest, _headerTextosForest);
        _mountainZone.Populate(MissionData.MissionZone.Mountain, _headerSpriteMoutain, _headerTextosMountain);
        _cityZone.Populate(MissionData.MissionZone.City, _headerSpriteCity, _headerTextosCity);
    }

    public override void UpdatePage()
    {
        base.UpdatePage();

        // Overflow is measured here rather than in Initialize. While it stays at zero or below, it
        // is measured again on every update.
        if (_maxScroll <= 0)
        {
            // Get Max Scroll
            _maxScroll = _content.sizeDelta.y - ((RectTransform)_content.transform.parent).sizeDelta.y;
            _scrollbar?.Initiatlize(0, _maxScroll);
        }

        // Scroll Input
        if (_input.inputSystem_Menu.moveDown.down)
        {
            // Moving down raises the content's anchored y, which lifts it and reveals lower
            // panels. Unscaled time keeps scrolling independent of Time.timeScale.
            _targetPos.y += Time.unscaledDeltaTime * _scrollSpeed;
        }
        else if (_input.inputSystem_Menu.moveUp.down)
        {
            _targetPos.y -= Time.unscaledDeltaTime * _scrollSpeed;
        }

        // The scroll axis adds to the button input; the minus sign makes a positive axis value
        // scroll up, towards 0.
        _targetPos.y += -_input.inputSystem_Menu.zoomAxis.y * Time.unscaledDeltaTime * _scrollSpeed;

        // Clamp Scroll
        _targetPos.y = Mathf.Clamp(_targetPos.y, 0, _maxScroll);

        // Smoothly Move to target pos
        var distance = Mathf.Abs(_targetPos.y - _content.anchoredPosition.y);
        // The step scales with the remaining distance, which gives an ease-out. With distance 200,
        // _smoothSpeed 10 and a 0.016 s frame, the step is 32, and it shrinks as the gap closes.
        _content.anchoredPosition = Vector2.MoveTowards(_content.anchoredPosition, _targetPos, Time.unscaledDeltaTime * _smoothSpeed * distance);

        // Set Scrollbar
        _scrollbar?.UpdatePos(_content.anchoredPosition.y);
    }

    #endregion

}
