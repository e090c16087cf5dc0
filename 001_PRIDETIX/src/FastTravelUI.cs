/*
 * Runs a single fast travel menu. The static OpenUI spawns the menu prefab; its Start builds one
 * marker per registered FastTravelPoint, sorts the markers by map x and pauses the game. Update
 * reads menu input from the controlling actor to move the highlight, confirm travel or go back.
 * CloseUI destroys the instance, and its OnDestroy unpauses.
 */
using System.Collections.Generic;
using System.Linq;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class FastTravelUI : MonoBehaviour
{
    /// <summary>
    /// Static state shared by OpenUI, CloseUI and the spawned instance; _uiOpen stays true from
    /// OpenUI until CloseUI.
    /// </summary>
    private static FastTravelUI _currentUI;
    private static bool _uiOpen = false;
    private static Actor _controlActor;

    [SerializeField] private GameObject _fastTravelPointPrefab;
    [SerializeField] private Transform _fastTravelPointsParent;

    private Actor_Input _input;

    /// <summary>
    /// Records the actor before instantiating, since Start reads it; any previous UI must be closed
    /// first or the call does nothing.
    /// </summary>
    public static void OpenUI(Actor controlActor)
    {
        if (CanOpenUI(controlActor))
        {
            _uiOpen = true;
            _controlActor = controlActor;
            _currentUI = Instantiate(ScriptableObjectSingleton<GlobalReferences>.instance.fastTravelUIPrefab).GetComponent<FastTravelUI>();
        }
    }

    public static void CloseUI()
    {
        // This runs before _controlActor is cleared below, since it needs the actor.
        if (_controlActor != null && _controlActor.GetBehaviour<Actor_Input>() != null)
        {
            _controlActor.GetBehaviour<Actor_Input>().DisableCharacterInputForFrames(2);
        }
        
        _uiOpen = false;
        _controlActor = null;
        if (_currentUI != null)
            Destroy(_currentUI.gameObject);
    }

    /// <summary>
    /// The actor argument is not consulted; only whether a menu is already open decides.
    /// </summary>
    private static bool CanOpenUI(Actor controlActor)
    {
        if (_uiOpen)
        {
            return false;
        }

        return true;
    }

    private void Start()
    {
        // OpenUI sets _controlActor before Instantiate, so it is available here. Without it,
        // _input stays null and Update ignores all input.
        if (_controlActor != null)
        {
            _input = _controlActor.GetBehaviour<Actor_Input>();
        }
        
        EstablishTravelPoints();
        // Pause the game out of respect
        ScriptableObjectSingleton<GlobalReferences>.instance.pauseGameTrigger.Trigger();
        
        // Quitting to the menu closes this menu through CloseUI if it is still open.
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    /// <summary>
    /// Undoes the pause from Start, so closing by back, confirm or quit all unpause.
    /// </summary>
    private void OnDestroy()
    {
        ScriptableObjectSingleton<GlobalReferences>.instance.unpauseGameTrigger.Trigger();
    }

    private void QuitReceived()
    {
        if (_uiOpen)
        {
            CloseUI();
        }
    }

    private List<FastTravelPointUI> _fastTravelPoints = new List<FastTravelPointUI>();

    private void EstablishTravelPoints()
    {
        // Markers from an earlier call are destroyed first, so calling this again rebuilds the
        // list instead of duplicating it.
        foreach (FastTravelPointUI ui in _fastTravelPoints)
        {
            Destroy(ui.gameObject);
        }

        _fastTravelPoints = new List<FastTravelPointUI>();
        
        foreach (FastTravelPoint point in FastTravelPoint.fastTravelPoints)
        {
            if (point != null)
            {
                FastTravelPointUI fastTravelPointUI = Instantiate(_fastTravelPointPrefab, _fastTravelPointsParent).GetComponent<FastTravelPointUI>();
                fastTravelPointUI.InitializeFromFastTravelPoint(point);
                _fastTravelPoints.Add(fastTravelPointUI);
            }
        }
        
        // Anchored x is the negated world z, so sorting orders markers left to right on the map,
        // and hover index 0 is the leftmost.
        _fastTravelPoints.Sort((x, y) => (x.GetComponent<RectTransform>().anchoredPosition.x.CompareTo(y.GetComponent<RectTransform>().anchoredPosition.x)));
        
        for (int i = 0; i < _fastTravelPoints.Count; i++)
        {
            if (i == _hoverIndex)
            {
                _fastTravelPoints[i].SetHovering();
            }
            else
            {
                _fastTravelPoints[i].SetNotHovering();
            }
        }
    }

    /// <summary>
    /// Starts at 0 and is not reset by EstablishTravelPoints.
    /// </summary>
    private int _hoverIndex = 0;

    private void Update()
    {
        if (_uiOpen && _input != null)
        {
            if (_input.inputSystem_Menu.back.onDown)
            {
                CloseUI();
            }

            if (_input.inputSystem_Menu.confirm.onDown)
            {
                // Travel runs on the FastTravelPoint's own coroutine, so it continues after
                // CloseUI destroys this menu.
                _fastTravelPoints[_hoverIndex].ActivateFastTravelPoint(_controlActor);
                CloseUI();
            }

            if (_input.inputSystem_Menu.moveLeft.onDown || _input.inputSystem_Menu.moveRight.onDown)
            {
                if (_input.inputSystem_Menu.moveLeft.onDown)
                {
                    // Markers are sorted by ascending map x, so left decrements and right
                    // increments.
                    _hoverIndex--;
                }
                else if (_input.inputSystem_Menu.moveRight.onDown)
                {
                    _hoverIndex++;
                }

                _hoverIndex = ExtraMath.Modulus(_hoverIndex, _fastTravelPoints.Count);

                // Every marker's hover state is reset after each move, leaving only the marker at
                // _hoverIndex highlighted.
                for (int i = 0; i < _fastTravelPoints.Count; i++)
                {
                    if (i == _hoverIndex)
                    {
                        _fastTravelPoints[i].SetHovering();
                    }
                    else
                    {
                        _fastTravelPoints[i].SetNotHovering();
                    }
                }
            }
        }
    }
}
