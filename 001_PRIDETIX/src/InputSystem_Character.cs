/*
 * Holds one player's gameplay input as public fields: axes for movement, camera and the alien
 * selection wheel, a raw mouse camera vector, and one button for each action.
 */
using PRIDETIX.Common.Input;
using UnityEngine;

/// <summary>
/// The gameplay controls of one player.
/// </summary>
public class InputSystem_Character : InputSystem
{
    /// <summary>
    /// Every axis and button is created with the instance, so a new instance never holds a null
    /// one.
    /// </summary>
    public InputAxis moveAxis = new InputAxis();
    public InputAxis joystickCameraAxis = new InputAxis();
    public InputAxis alienSelectionWheelAxis = new InputAxis();
    /// <summary>
    /// A plain Vector2 rather than an InputAxis, holding the mouse camera input directly.
    /// </summary>
    public Vector2 mouseCameraAxis;

    public InputButton jump = new InputButton();
    public InputButton interact = new InputButton();
    public InputButton dodge = new InputButton();
    public InputButton attackLight = new InputButton();
    public InputButton attackHeavy = new InputButton();
    public InputButton recenterCamera = new InputButton();
    public InputButton pause = new InputButton();
    public InputButton walk = new InputButton();
    /// <summary>
    /// Four favorite buttons, one for each direction.
    /// </summary>
    public InputButton favoriteDown = new InputButton();
    public InputButton favoriteLeft = new InputButton();
    public InputButton favoriteUp = new InputButton();
    public InputButton favoriteRight = new InputButton();
    public InputButton alienAbility1 = new InputButton();
    public InputButton alienAbility2 = new InputButton();
    public InputButton openAlienSelectionWheel = new InputButton();
    public InputButton selectAlienOnWheel = new InputButton();
    public InputButton debugFly = new InputButton();
    public InputButton revive = new InputButton();
}
