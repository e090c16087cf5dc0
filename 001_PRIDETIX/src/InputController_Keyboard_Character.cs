/*
 * Reads keyboard and mouse through Unity's legacy Input class on each UpdateInput. It writes the
 * results into the InputSystem_Character that GetCurrentInputSystem exposes to the base
 * InputController. Buttons receive their held state every frame through UpdateButton.
 */
using UnityEngine;
using PRIDETIX.Common.Input;

public class InputController_Keyboard_Character : InputController
{
    [SerializeField] protected InputSystem_Character _inputSystem_Character = null;

    protected override InputSystem GetCurrentInputSystem()
    {
        return _inputSystem_Character;
    }

    protected override void UpdateInput()
    {
        // The base update runs before this class writes any values.
        base.UpdateInput();

        Vector2 mouseAxis = new Vector2( Input.GetAxis( "Mouse X" ) , Input.GetAxis( "Mouse Y" ) );

        _inputSystem_Character.moveAxis.axisRaw = new Vector2( Input.GetAxisRaw( "Horizontal" ) , Input.GetAxisRaw( "Vertical" ) );
        // Mouse deltas are scaled down for camera use; a delta of 1.5 becomes about 0.01.
        _inputSystem_Character.mouseCameraAxis = mouseAxis * 0.00666f;
        // Space also drives selectAlienOnWheel, and left mouse drives both attackLight and that
        // select, so one press updates both bindings in the same frame.
        _inputSystem_Character.jump.UpdateButton( Input.GetKey( KeyCode.Space ) );
        _inputSystem_Character.interact.UpdateButton( Input.GetKey( KeyCode.E ) );
        _inputSystem_Character.dodge.UpdateButton( Input.GetKey( KeyCode.LeftControl ) );
        _inputSystem_Character.attackLight.UpdateButton( Input.GetMouseButton( 0 ) );
        _inputSystem_Character.attackHeavy.UpdateButton( Input.GetMouseButton( 1 ) );
        _inputSystem_Character.recenterCamera.UpdateButton( Input.GetMouseButton( 2 ) );
        _inputSystem_Character.pause.UpdateButton( Input.GetKey( KeyCode.Escape ) );
        _inputSystem_Character.walk.UpdateButton( Input.GetKey( KeyCode.LeftShift ) );
        _inputSystem_Character.favoriteDown.UpdateButton( Input.GetKey( KeyCode.Alpha1 ) );
        _inputSystem_Character.favoriteLeft.UpdateButton( Input.GetKey( KeyCode.Alpha2 ) );
        _inputSystem_Character.favoriteUp.UpdateButton( Input.GetKey( KeyCode.Alpha3 ) );
        _inputSystem_Character.favoriteRight.UpdateButton( Input.GetKey( KeyCode.Alpha4 ) );
        _inputSystem_Character.alienAbility1.UpdateButton( Input.GetKey( KeyCode.R ) );
        _inputSystem_Character.alienAbility2.UpdateButton( Input.GetKey( KeyCode.Q ) );
        _inputSystem_Character.openAlienSelectionWheel.UpdateButton( Input.GetKey( KeyCode.Tab ) );
        _inputSystem_Character.selectAlienOnWheel.UpdateButton( Input.GetKey( KeyCode.Space ) || Input.GetMouseButton( 0 ) );
        _inputSystem_Character.debugFly.UpdateButton( Input.GetKey( KeyCode.BackQuote ) );

        // Above a mouse delta of 0.25, the wheel axis eases toward five times the delta; otherwise
        // it eases back to zero. Each frame it covers a Time.deltaTime times 5 share of the gap,
        // which is 10 percent at 0.02 seconds per frame, so the selection direction lingers
        // briefly after the mouse stops.
        if( mouseAxis.magnitude > 0.25f )
        {
            _inputSystem_Character.alienSelectionWheelAxis.axisRaw = Vector2.Lerp( _inputSystem_Character.alienSelectionWheelAxis.axisRaw , mouseAxis * 5.0f , Time.deltaTime * 5.0f );
        }
        else
        {
            _inputSystem_Character.alienSelectionWheelAxis.axisRaw = Vector2.Lerp( _inputSystem_Character.alienSelectionWheelAxis.axisRaw , Vector2.zero , Time.deltaTime * 5.0f );
        }
    }
}
