/*
 * Toggles a debug fly mode on the debug-fly input, available only outside release mode. While the
 * mode is on, gravity is frozen, a rotation source is registered and the actor's transform
 * position is moved directly each frame. That movement follows stick input turned by the camera
 * yaw, with jump and dodge moving up and down. Entering creates the movement, gravity-freeze and
 * rotation sources. Leaving, by the same input or on termination, destroys them.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class Actor_DebugFly : ActorBehaviour
{
    //References.
    private Transform _yawRotator;

    private Actor_Movement _movement;

    private Actor_Input _input;

    private Actor_Camera _cameraOld;

    private Actor_Camera2 _camera2;

    //Status.
    private bool _flyMode;

    private MovementSource _movementSource;

    private RotationSource _rotationSource;

    private GravityFreeze _gravityFreeze;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_Movement>();
        _input = GetBehaviour<Actor_Input>();
        _cameraOld = GetBehaviour<Actor_Camera>();
        _camera2 = GetBehaviour<Actor_Camera2>();

        if (_cameraOld != null)
        {
            // When both camera behaviours exist, the second camera's yaw rotator wins because it
            // is assigned last.
            _yawRotator = _cameraOld.yawRotator;
        }
        if (_camera2 != null)
        {
            _yawRotator = _camera2.yawRotator;
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_flyMode)
        {
            if (_input != null)
            {
                if (_movement != null)
                {
                    // Fall speed is zeroed every frame on top of the gravity freeze, so no fall
                    // velocity carries into or through flight.
                    _movement.customCharacterController.SetFallSpeed(0f);
                    _movementSource.movement = new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y);
                }

                // Jump gives a vertical value of 0.5 and dodge gives -0.5. Dodge is checked
                // second, so it wins when both are held.
                if (_input.inputSystem_Character.jump.down)
                {
                    _movementSource.movement.y = 0.5f;
                }
                if (_input.inputSystem_Character.dodge.down)
                {
                    _movementSource.movement.y = -0.5f;
                }

                // For example, full forward stick with jump held gives (0, 0.5, 1) × 200 = (0,
                // 100, 200) units per second before the yaw rotation is applied.
                _movementSource.movement *= 200f;

                if (_input.inputSystem_Character.debugFly.onDown)
                {
                    ExitFlyMode();
                }
            }


            if (_movementSource != null)
            {
                // The position is written directly, scaled by deltaTime. The movement source is
                // not added to the movement group here, so it only holds the vector.
                actor.transform.position = actor.transform.position + _yawRotator.TransformDirection(_movementSource.movement) * Time.deltaTime;
            }
        }
        else
        {
            if (_input != null)
            {
                if (_input.inputSystem_Character.debugFly.onDown)
                {
                    EnterFlyMode();
                }
            }
        }
    }

    private void EnterFlyMode()
    {
        //Only an option when not in release mode.
        if (!ScriptableObjectSingleton<ApplicationConfigData>.instance.releaseMode)
        {
            //Prevent duplicate calls.
            if (_flyMode == false)
            {
                _flyMode = true;

                //Sources.
                _movementSource = new MovementSource(Vector3.zero, _yawRotator, MovementPriorityLevel.DebugFly, MovementSource.MotionType.Override, "Debug Fly");

                _gravityFreeze = new GravityFreeze("Debug Fly");

                _rotationSource = new RotationSource(0f, RotationPriorityLevel.DebugFly, "Debug Fly", 15f);


                //Add the source/nullify the gravity.
                if (_movement != null)
                {
                    // Without a movement behaviour, the freeze and rotation sources are created
                    // but not registered anywhere.
                    _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
                    _movement.yawRotationGroup.AddRotationSource(_rotationSource);
                }
            }
        }
    }

    private void ExitFlyMode()
    {
        if (_flyMode)
        {
            _flyMode = false;

            if (_movementSource != null)
            {
                // Each source is destroyed and nulled so that the next entry builds fresh ones and
                // a repeat exit does nothing.
                _movementSource.Destroy();
                _movementSource = null;
            }

            if (_gravityFreeze != null)
            {
                _gravityFreeze.Destroy();
                _gravityFreeze = null;
            }

            if (_rotationSource != null)
            {
                _rotationSource.Destroy();
                _rotationSource = null;
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        ExitFlyMode();
    }
}
