/*
 * Adds nothing to InputController; all behaviour comes from the base class.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_MacXCI_Character : InputController
{
}
