/*
 * Places the camera exactly at an authored shot for cutscene-priority conversation moments.
 * InitializeConversationAction takes the shot from a speak or wait action, copies its position,
 * rotation and field of view into the holder stage, and zeroes every other rig offset.
 * FixedUpdateBehaviour then repeats that copy each physics step, so a shot transform that moves or
 * animates is followed.
 */
using UnityEngine;

/// <summary>
/// This camera mode is really only used with cinematic behavior.
/// </summary>
public class CamBehav_ConvoCustom : CameraBehaviour
{
    private Conversation _conversation;
    /// <summary>
    /// Shot currently being followed. An action without a shot, or of any other type, leaves the
    /// previous shot in place, and the fixed update keeps tracking it.
    /// </summary>
    private ConversationCameraShot _camShot;

    public override CameraPriority GetCameraPriority()
    {
        return CameraPriority.Cutscene;
    }

    public override bool SnapOnLosePriority()
    {
        return true;
    }

    public void InitializeConversationAction(ConversationAction conversationAction)
    {
        Actor_Camera.CameraState camState = _camera.currentCameraState;

        if (conversationAction is ConAct_Speak)
        {
            ConAct_Speak action = (ConAct_Speak)conversationAction;
            if (action.cameraShot != null)
            {
                _camShot = action.cameraShot;

                camState.holderPosition = action.cameraShot.transform.position;
                camState.holderRotation = action.cameraShot.transform.rotation;
                camState.fieldOfView = action.cameraShot.fov;
            }
        }
        else if (conversationAction is ConAct_Wait)
        {
            ConAct_Wait action = (ConAct_Wait)conversationAction;
            if (action.cameraShot != null)
            {
                _camShot = action.cameraShot;

                camState.holderPosition = action.cameraShot.transform.position;
                camState.holderRotation = action.cameraShot.transform.rotation;
                camState.fieldOfView = action.cameraShot.fov;
            }
        }

        // These resets run even when no shot was taken, so the pivot, yaw, pitch and roll stages
        // are always cleared and the holder alone decides where the camera sits.
        camState.pivotPosition = Vector3.zero;
        camState.yawPosition = Vector3.zero;
        camState.pitchPosition = Vector3.zero;
        camState.rollPosition = Vector3.zero;

        camState.pivotRotation = Quaternion.identity;
        camState.yawRotation = Quaternion.identity;
        camState.pitchRotation = Quaternion.identity;
        camState.rollRotation = Quaternion.identity;

        // Raycast blocking and its smoothing are switched off for authored shots, unlike in the
        // conversation mode.
        camState.raycastBlocking = false;
        camState.raycastBlockingSmoothing = false;

        _camera.SetCameraState(camState);
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        if(_camShot != null)
        {
            Actor_Camera.CameraState camState = _camera.currentCameraState;

            // The shot is reread every physics step rather than cached, which is what lets an
            // animated shot transform drive the camera.
            camState.holderPosition = _camShot.transform.position;
            camState.holderRotation = _camShot.transform.rotation;
            camState.fieldOfView = _camShot.fov;

            camState.pivotPosition = Vector3.zero;
            camState.yawPosition = Vector3.zero;
            camState.pitchPosition = Vector3.zero;
            camState.rollPosition = Vector3.zero;

            camState.pivotRotation = Quaternion.identity;
            camState.yawRotation = Quaternion.identity;
            camState.pitchRotation = Quaternion.identity;
            camState.rollRotation = Quaternion.identity;

            camState.raycastBlocking = false;
            camState.raycastBlockingSmoothing = false;

            _camera.SetCameraState(camState);
        }
    }
}
