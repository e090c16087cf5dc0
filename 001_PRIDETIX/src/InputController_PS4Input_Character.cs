/*
 * Hands the serialized InputSystem_Character to InputController through GetCurrentInputSystem;
 * reads no input here.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_PS4Input_Character : InputController
{
    [SerializeField] protected InputSystem_Character _inputSystem_Character = null;

    protected override InputSystem GetCurrentInputSystem()
    {
        return _inputSystem_Character;
    }
}
