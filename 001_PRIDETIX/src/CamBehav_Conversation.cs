/*
 * Frames the actor who is currently speaking in a conversation, over the shoulder, for as long as
 * this behaviour holds conversation priority. InitializeConversation subscribes
 * ConversationActionReceived to the conversation's action event. Each speak action picks the
 * speaker, applies the framing at once and can place a fill light. UpdateBehaviour then reapplies
 * the same framing every frame, so the camera keeps following that speaker as it moves. Both paths
 * read the camera's current state, overwrite every rig offset and rotation, and hand the state
 * back through SetCameraState.
 */
using UnityEngine;

/// <summary>
/// This camera mode does conversations.
/// </summary>
public class CamBehav_Conversation : CameraBehaviour
{
    private Conversation _conversation;
    private Actor_Camera.CameraState _cameraState;
    /// <summary>
    /// Last speaker found by ConversationActionReceived. It stays set until another speak action
    /// arrives while this behaviour has priority; while it is null, UpdateBehaviour leaves the
    /// camera alone.
    /// </summary>
    private Actor_Conversation _speakingActor;

    public override CameraPriority GetCameraPriority()
    {
        return CameraPriority.Conversation;
    }

    public override bool SnapOnLosePriority()
    {
        return true;
    }

    public void InitializeConversation(Conversation conversation)
    {
        // The listener is only added here, so this must be called before any speak action can move
        // the camera.
        _conversation = conversation;
        _conversation.conversationActionEvent.AddListener(ConversationActionReceived);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_hasPriority && _speakingActor != null)
        {

            _cameraState = _camera.currentCameraState;

            _cameraState.pivotPosition = _speakingActor.transform.position;
            // The pivot sits at the actor's transform, and the yaw stage is raised to 0.25 below
            // the actor's head height; a head height of 1.75 puts it 1.5 above the pivot.
            _cameraState.yawPosition = Vector3.up * (_speakingActor.headHeight - 0.25f);
            _cameraState.pitchPosition = Vector3.zero;
            _cameraState.holderPosition = Vector3.zero;
            _cameraState.pivotRotation = Quaternion.identity;

            // Actors whose character data name starts with "Player" get a yaw of their facing plus
            // 210 and a +0.333 sideways offset, and all others get facing plus 150 and -0.333. For
            // an actor facing 90 degrees that is 300 versus 240, so the two sides of a dialogue
            // are shot from mirrored angles 60 degrees apart.
            if (_speakingActor.characterData.name.StartsWith("Player"))
            {
                _cameraState.yawRotation = Quaternion.Euler(0f, _speakingActor.transform.eulerAngles.y + 210f, 0f);
                _cameraState.rollPosition = new Vector3(0.333f, 0f, -4f);
            }
            else
            {
                _cameraState.yawRotation = Quaternion.Euler(0f, _speakingActor.transform.eulerAngles.y + 150f, 0f);
                _cameraState.rollPosition = new Vector3(-0.333f, 0f, -4f);
            }

            _cameraState.pitchRotation = Quaternion.Euler(8f, 0f, 0f);
            _cameraState.rollRotation = Quaternion.identity;
            _cameraState.holderRotation = Quaternion.identity;

            _cameraState.raycastBlocking = true;
            _cameraState.raycastBlockingSmoothing = false;

            // The narrow 30-degree field of view and the 8-degree downward pitch give a tight
            // close-up; raycast blocking is on but unsmoothed.
            _cameraState.fieldOfView = 30f;

            _camera.SetCameraState(_cameraState);
        }
    }

    private void ConversationActionReceived(ConversationAction conversationAction)
    {
        // Speak actions that arrive while another behaviour has priority are ignored entirely, so
        // the speaker is not updated for them.
        if (_hasPriority && conversationAction is ConAct_Speak)
        {
            ConAct_Speak action = (ConAct_Speak)conversationAction;
            // The lookup can return null, in which case nothing is framed here and UpdateBehaviour
            // also stops framing until a later speak action finds a speaker.
            _speakingActor = Actor_Conversation.GetActorByCharacterData(action.characterData);
            if (_camera != null && _speakingActor != null)
            {
                _cameraState = _camera.currentCameraState;

                _cameraState.pivotPosition = _speakingActor.transform.position;
                _cameraState.yawPosition = Vector3.up * (_speakingActor.headHeight - 0.25f);
                _cameraState.pitchPosition = Vector3.zero;
                _cameraState.holderPosition = Vector3.zero;
                _cameraState.pivotRotation = Quaternion.identity;

                if (_speakingActor.characterData.name.StartsWith("Player"))
                {
                    _cameraState.yawRotation = Quaternion.Euler(0f, _speakingActor.transform.eulerAngles.y + 210f, 0f);
                    _cameraState.rollPosition = new Vector3(0.333f, 0f, -4f);
                }
                else
                {
                    _cameraState.yawRotation = Quaternion.Euler(0f, _speakingActor.transform.eulerAngles.y + 150f, 0f);
                    _cameraState.rollPosition = new Vector3(-0.333f, 0f, -4f);
                }

                _cameraState.pitchRotation = Quaternion.Euler(8f, 0f, 0f);
                _cameraState.rollRotation = Quaternion.identity;
                _cameraState.holderRotation = Quaternion.identity;

                _cameraState.raycastBlocking = true;
                _cameraState.raycastBlockingSmoothing = false;

                _cameraState.fieldOfView = 30f;
                
                _camera.SetCameraState(_cameraState);

                if (_speakingActor != null && action.useFillLight)
                {
                    // The fill light is placed at the speaker's full head height and turned by the
                    // same yaw that was just given to the camera.
                    ConversationLightingRig.PlaceLightingRig(_speakingActor.transform.position + Vector3.up * _speakingActor.headHeight, _cameraState.yawRotation);
                }
            }
        }
    }
}
