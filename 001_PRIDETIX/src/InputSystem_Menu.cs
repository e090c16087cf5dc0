/*
 * Holds the menu input as public fields: zoom and pan as raw Vector2 values and one button for
 * each menu command.
 */
using PRIDETIX.Common.Input;
using UnityEngine;

/// <summary>
/// The menu controls of one player or menu.
/// </summary>
public class InputSystem_Menu : InputSystem
{
    public Vector2 zoomAxis;
    public Vector2 panAxis;

    public InputButton confirm = new InputButton();
    public InputButton quit = new InputButton();
    public InputButton back = new InputButton();
    /// <summary>
    /// Navigation uses four separate buttons rather than an axis.
    /// </summary>
    public InputButton moveUp = new InputButton();
    public InputButton moveDown = new InputButton();
    public InputButton moveLeft = new InputButton();
    public InputButton moveRight = new InputButton();
    public InputButton pause = new InputButton();
    public InputButton tabLeft = new InputButton();
    public InputButton tabRight = new InputButton();
    public InputButton recenterMap = new InputButton();
}
