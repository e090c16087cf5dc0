using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fast-travel map scene: move between unlocked pins, confirm to travel, back or pause to cancel.
/// </summary>
public class GameMenu_FastTravel : MonoBehaviour
{
    [SerializeField]
    private GameMenu_FastTravelLocation[] _pins;
    [SerializeField]
    private Sprite _pinActive;
    [SerializeField]
    private Sprite _pinDeactive;

    [SerializeField]
    private List<GameEventTrigger> _moveSelectionTriggers;

    [SerializeField]
    private List<GameEventTrigger> _acceptTriggers;

    [SerializeField]
    private List<GameEventTrigger> _closeTriggers;

    [SerializeField]
    private PRIDETIX.Common.AchievementData _fastTravelAchievement;

    /// <summary>
    /// Listeners are registered at load without a scene instance, because opening and travelling
    /// both happen while this scene isn't loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void Initialize()
    {
        GlobalReferences.instance.openFastTravelEvent.AddListener(OpenReceived);
        GlobalReferences.instance.acceptFastTravelEvent.AddListener(FastTravel);
    }

    private Actor_Input _input;
    private bool _closed;
    private bool _accepted;
    private GameMenu_FastTravelLocation _currentPin;
    private GameMenu_FastTravelLocation _newLocation;

    private static PositionData _fastTravelPoint;

    private void Start()
    {
        // Assumes at least one player exists; Start throws otherwise.
        _input = Actor_Player.players[0].GetBehaviour<Actor_Input>();
        
        foreach(GameMenu_FastTravelLocation pin in _pins)
        {
            if(pin.active == true)
            {
                pin.Deselect(_pinDeactive);
            }
        }

        // The stored location value indexes _pins, so it has to be within the array for the map to
        // open.
        _currentPin = _pins[CustomValues.GetCustomValue("FastTravel.location")];
        _currentPin.Select(_pinActive);

        foreach (var hud in HUD.playerHUDs)
        {
            hud.Value.SetActive(false, true);
        }

        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private void Update()
    {
        if (_input == null)
            return;

        // Blocks character input every frame so menu presses don't also move the player.
        _input.DisableCharacterInputForFrames();

        CheckForInput();
    }

    private void CheckForInput()
    {
        if (_input.inputSystem_Menu.back.onDown || _input.inputSystem_Menu.pause.onDown)
        {
            Close(false);
        }
        else if (_input.inputSystem_Menu.confirm.onDown || _input.inputSystem_Menu.confirm.onDown)
        {
            Close(true);
        }

        // Only one direction is handled per frame, checked in the order up, down, left, right.
        _newLocation = null;

        if (_input.inputSystem_Menu.moveUp.onDown)
        {
            _newLocation = _currentPin.nav.GetLocation(TravelNav.Direction.up);

            if (_newLocation != null)
            {
                Select(_newLocation);
            }
        }
        else if (_input.inputSystem_Menu.moveDown.onDown)
        {
            _newLocation = _currentPin.nav.GetLocation(TravelNav.Direction.down);

            if (_newLocation != null)
            {
                Select(_newLocation);
            }
        }
        else if (_input.inputSystem_Menu.moveLeft.onDown)
        {
            _newLocation = _currentPin.nav.GetLocation(TravelNav.Direction.left);

            if (_newLocation != null)
            {
                Select(_newLocation);
            }
        }
        else if (_input.inputSystem_Menu.moveRight.onDown)
        {
            _newLocation = _currentPin.nav.GetLocation(TravelNav.Direction.right);

            if (_newLocation != null)
            {
                Select(_newLocation);
            }
        }
    }

    /// <summary>
    /// Inactive or null targets are ignored, so the selection stays on an unlocked pin.
    /// </summary>
    private void Select(GameMenu_FastTravelLocation selected)
    {
        if (selected != null && selected.active)
        {
            _currentPin.Deselect(_pinDeactive);
            _currentPin = selected;
            _currentPin.Select(_pinActive);
        
            GameEventManager.Execute(_moveSelectionTriggers);
        }

    }

    public static void Open()
    {
        SceneTransitionRequest request = new SceneTransitionRequest()
        {
            loadScenes = new List<string>() { "FastTravelMenu" },
        };

        SceneTransition.Transition(request);
    }

    private void Close(bool accepted)
    {
        if (_closed == false)
        {
            // Confirming the pin the player is already at only flashes it red and keeps the menu
            // open.
            if (accepted && _currentPin == _pins[CustomValues.GetCustomValue("FastTravel.location")])
            {
                _currentPin.Invalid();
                return;
            }
            // _closed makes later presses ignored while the unload runs.
            _closed = true;
            _accepted = accepted;

            _input.DisableMenuInputForFrames();
            _input.DisableCharacterInputForFrames();

            foreach (var hud in HUD.playerHUDs)
            {
                hud.Value.SetActive(true, true);
            }

            StartCoroutine(CloseRoutine());
        }
    }

    private void QuitReceived()
    {
        SceneTransitionRequest request = new SceneTransitionRequest()
        {
            unloadScenes = new List<string>() { "FastTravelMenu" },
        };

        SceneTransition.Transition(request);
    }

    private IEnumerator CloseRoutine()
    {
        yield return new WaitForSeconds(0f);

        SceneTransitionRequest request = new SceneTransitionRequest()
        {
            unloadScenes = new List<string>() { "FastTravelMenu" },
        };

        SceneTransition.Transition(request);

        if(_accepted)
        {
            // Stored statically because this scene is unloading and FastTravelRoutine reads it
            // afterwards.
            _fastTravelPoint = _currentPin.posData;
            GameEventManager.Execute(_acceptTriggers);
        }
        else
        {
            GameEventManager.Execute(_closeTriggers);
        }
    }

    public static void FastTravel(GameEventInfo gameEventInfo)
    {
        CoroutineRunner.RunCoroutine(FastTravelRoutine());
    }

    /// <summary>
    /// Runs on CoroutineRunner so it outlives the unloaded map scene.
    /// </summary>
    public static IEnumerator FastTravelRoutine()
    {
        GlobalReferences.instance.fadeToBlackTrigger.Trigger();
        yield return new WaitForSeconds(0.5f);
        // The loading screen goes up under black, then the fade lifts to show it.
        CameraFadeUI.instance.EnableRandomLoadingScreen();
        yield return null;
        GlobalReferences.instance.fadeFromBlackTrigger.Trigger();

        List<MovementSource> freezeSources = new List<MovementSource>();

        float timeElapsed = 0f;

        foreach (Actor playerActor in Actor_Player.players)
        {
            Actor_Teleport actorTeleport = playerActor.GetBehaviour<Actor_Teleport>();

            if (actorTeleport != null)
            {
                actorTeleport.Teleport(_fastTravelPoint.position, _fastTravelPoint.angle, true);
            }

            Actor_Movement actorMovement = playerActor.GetBehaviour<Actor_Movement>();

            if (actorMovement != null)
            {
                // A zero override at cutscene priority holds players still while the teleport
                // settles.
                MovementSource freeze = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Cutscene, MovementSource.MotionType.Override, "Fast Travel Freeze");
                actorMovement.movementGroup.AddMovementSource(freeze);
                freezeSources.Add(freeze);
            }
        }

        yield return null;

        bool teleporting = true;

        // Waits until no player is teleporting; time spent here also counts toward the minimum.
        while (teleporting)
        {
            teleporting = false;

            foreach (Actor playerActor in Actor_Player.players)
            {
                Actor_Teleport actorTeleport = playerActor.GetBehaviour<Actor_Teleport>();

                if (actorTeleport != null && actorTeleport.teleporting)
                {
                    teleporting = true;
                    break;
                }
            }

            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        // The loading screen stays at least 4 seconds even if the teleport is quicker.
        while (timeElapsed < 4)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        // Freezes are removed before the fade back so players can move once the screen clears.
        foreach (MovementSource freeze in freezeSources)
        {
            freeze.Destroy();
        }

        freezeSources.Clear();

        AchievementSender achievementSender = new AchievementSender();
        achievementSender.Send("16", 1);

        GlobalReferences.instance.fadeToBlackTrigger.Trigger();
        yield return new WaitForSeconds(0.5f);
        CameraFadeUI.instance.DisableLoadingScreen();
        yield return null;
        GlobalReferences.instance.fadeFromBlackTrigger.Trigger();
    }

    private static void OpenReceived(GameEventInfo gameEventInfo)
    {
        Open();
    }

    private void CloseReceived(GameEventInfo gameEventInfo)
    {
        Close(false);
    }
}
