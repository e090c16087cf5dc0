/*
 * Maps keyboard and mouse state onto InputSystem_Menu on each UpdateInput, after the base update,
 * giving most menu actions both a letter key and an arrow or second key.
 */
using UnityEngine;
using PRIDETIX.Common.Input;
using UnityEngine.SceneManagement;

public class InputController_Keyboard_Menu : InputController
{
    [SerializeField] InputSystem_Menu _inputSystemMenu = null;

    protected override InputSystem GetCurrentInputSystem()
    {
        return _inputSystemMenu;
    }

    protected override void UpdateInput()
    {
        base.UpdateInput();

        _inputSystemMenu.confirm.UpdateButton( Input.GetKey( KeyCode.Space ) || Input.GetKey( KeyCode.Return ) );
        _inputSystemMenu.quit.UpdateButton( Input.GetKey( KeyCode.F ) );
        _inputSystemMenu.back.UpdateButton( Input.GetKey( KeyCode.Backspace ) );
        _inputSystemMenu.moveUp.UpdateButton( Input.GetKey( KeyCode.W ) || Input.GetKey( KeyCode.UpArrow ) );
        _inputSystemMenu.moveDown.UpdateButton( Input.GetKey( KeyCode.S ) || Input.GetKey( KeyCode.DownArrow ) );
        _inputSystemMenu.moveRight.UpdateButton( Input.GetKey( KeyCode.D ) || Input.GetKey( KeyCode.RightArrow ) );
        _inputSystemMenu.moveLeft.UpdateButton( Input.GetKey( KeyCode.A ) || Input.GetKey( KeyCode.LeftArrow ) );
        _inputSystemMenu.pause.UpdateButton( Input.GetKey( KeyCode.Escape ) );
        // Shift+Tab tabs left and Tab alone tabs right; Q and E do the same without modifiers.
        _inputSystemMenu.tabLeft.UpdateButton( Input.GetKey( KeyCode.Q ) || ( Input.GetKey( KeyCode.Tab ) && Input.GetKey( KeyCode.LeftShift ) ) );
        _inputSystemMenu.tabRight.UpdateButton( Input.GetKey( KeyCode.E ) || ( Input.GetKey( KeyCode.Tab ) && !Input.GetKey( KeyCode.LeftShift ) ) );

        // zoomAxis.y is reset every frame and then summed, so holding zoom-in and zoom-out
        // together gives 0.
        _inputSystemMenu.zoomAxis.y = 0.0f;
        if( Input.GetKey( KeyCode.Z ) || Input.GetMouseButton( 0 ) )
            _inputSystemMenu.zoomAxis.y += 1.0f;
        if( Input.GetKey( KeyCode.X ) || Input.GetMouseButton( 1 ) )
            _inputSystemMenu.zoomAxis.y -= 1.0f;

        // Pan takes the mouse delta unscaled.
        _inputSystemMenu.panAxis.x = Input.GetAxis( "Mouse X" );
        _inputSystemMenu.panAxis.y = Input.GetAxis( "Mouse Y" );

        _inputSystemMenu.recenterMap.UpdateButton( Input.GetKey( KeyCode.C ) );
    }
}
