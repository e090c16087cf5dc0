/*
 * Declares a serialized InputSystem_Menu field and overrides no InputController member.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_SwitchInput_Menu : InputController
{
    [SerializeField] protected InputSystem_Menu _inputSystem = null;
}
