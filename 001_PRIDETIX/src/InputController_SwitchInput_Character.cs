/*
 * Declares a serialized InputSystem_Character and a flag, overriding no InputController member.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_SwitchInput_Character : InputController
{
    [SerializeField] protected InputSystem_Character _inputSystem_Character = null;
    bool _checkMultiplayer;

}
