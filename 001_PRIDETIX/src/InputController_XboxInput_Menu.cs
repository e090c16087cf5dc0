/*
 * Declares a serialized InputSystem_Menu and _indexOffset, overriding nothing inherited.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_XboxInput_Menu : InputController
{
    [SerializeField] protected InputSystem_Menu _inputSystem = null;
    int _indexOffset;
}
