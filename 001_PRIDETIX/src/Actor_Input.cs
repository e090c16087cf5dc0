/*
 * Binds the actor's character and menu input systems to an input device, either the lead player's
 * or the second player's. Both are rebound when PCInput reports a change. On desktop, a non-lead
 * player's device index follows the two-player mode on every update. LateUpdate counts down a
 * disable timer for each system and applies the pause rule: pause blocks character input but
 * leaves menu input enabled.
 */
using UnityEngine;

public class Actor_Input : ActorBehaviour
{
    [SerializeField]
    private InputSystem_Character _inputSystem_Character = null;

    [SerializeField]
    private InputSystem_Menu _inputSystem_Menu = null;

    public InputSystem_Character inputSystem_Character => _inputSystem_Character;
    public InputSystem_Menu inputSystem_Menu => _inputSystem_Menu;

    private Actor_Player _player;
    /// <summary>
    /// Frames left with input blocked. The DisableXForFrames methods set them, and LateUpdate
    /// counts them down.
    /// </summary>
    private int _characterInputDisabledFrames;
    private int _menuInputDisabledFrames;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _player = GetBehaviour<Actor_Player>();

        // Actors without Actor_Player use the lead player's device.
        if (_player != null)
        {
            _inputSystem_Character.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(_player.isLeadPlayer);
            _inputSystem_Menu.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(_player.isLeadPlayer);
        }
        else
        {
            _inputSystem_Character.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(true);
            _inputSystem_Menu.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(true);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // Device changes made after startup arrive here. InputChangeReceived repeats the same
        // lead/non-lead choice as AssignActorReferences.
        PCInput.inputChangedEvent.AddListener(InputChangeReceived);
    }

    void InputChangeReceived()
    {
        if (_player != null)
        {
            _inputSystem_Character.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(_player.isLeadPlayer);
            _inputSystem_Menu.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(_player.isLeadPlayer);
        }
        else
        {
            _inputSystem_Character.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(true);
            _inputSystem_Menu.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(true);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_player != null)
        {
            if (_player.isLeadPlayer == false)
            {
                if (Application.isMobilePlatform == false && Application.isConsolePlatform == false)
                {
                    // This is checked on every update, so a mode switch takes effect on the next
                    // frame. Any other mode leaves the index unchanged.
                    if (PCInput.currentPCInputMode == PCInput.PCInputMode.Controller2P)
                    {
                        SetPlayerIndex(1);
                    }
                    else if (PCInput.currentPCInputMode == PCInput.PCInputMode.Keyboard2P)
                    {
                        SetPlayerIndex(0);
                    }
                }
            }
        }
    }

    private void LateUpdate()
    {
        // Counters are decremented before they are tested. DisableCharacterInputForFrames(2)
        // called in frame N leaves 1 after frame N's LateUpdate, so input stays disabled. It
        // leaves 0 after frame N+1's LateUpdate, when input is enabled again unless the game is
        // paused.
        if (_characterInputDisabledFrames > 0)
        {
            _characterInputDisabledFrames--;
        }

        if (_menuInputDisabledFrames > 0)
        {
            _menuInputDisabledFrames--;
        }

        if (_characterInputDisabledFrames > 0)
        {
            _inputSystem_Character.disabled = true;
        }
        else if (PauseReceiver.paused)
        {
            _inputSystem_Character.disabled = true;
        }
        else
        {
            _inputSystem_Character.disabled = false;
        }

        if (_menuInputDisabledFrames > 0)
        {
            _inputSystem_Menu.disabled = true;
        }
        else if (PauseReceiver.paused)
        {
            _inputSystem_Menu.disabled = false;
        }
        else
        {
            _inputSystem_Menu.disabled = false;
        }
    }

    public override void DebugBehaviour()
    {
        base.DebugBehaviour();

        GetBehaviour<Actor_Debug>().DisplayText("Input Device: " + _inputSystem_Character.deviceIndexPair.inputDeviceData.name);
    }

    /// <summary>
    /// Both systems always use the same index.
    /// </summary>
    public void SetPlayerIndex(int playerIndex)
    {
        _inputSystem_Character.deviceIndexPair.index = playerIndex;
        _inputSystem_Menu.deviceIndexPair.index = playerIndex;
    }

    public void DisableCharacterInputForFrames(int frames = 2)
    {
        _characterInputDisabledFrames = frames;
        // Disabling right away blocks input for the rest of this frame without waiting for
        // LateUpdate. With frames set to 1, the next LateUpdate reaches 0 and enables input again.
        _inputSystem_Character.disabled = true;
    }

    public void DisableMenuInputForFrames(int frames = 2)
    {
        _menuInputDisabledFrames = frames;
        _inputSystem_Menu.disabled = true;
    }
}
