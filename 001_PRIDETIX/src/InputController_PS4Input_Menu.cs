/*
 * Hands the serialized InputSystem_Menu to InputController through GetCurrentInputSystem; reads no
 * input itself.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_PS4Input_Menu : InputController
{
    [SerializeField] protected InputSystem_Menu _inputSystem = null;

    protected override InputSystem GetCurrentInputSystem()
    {
        return _inputSystem;
    }
}
