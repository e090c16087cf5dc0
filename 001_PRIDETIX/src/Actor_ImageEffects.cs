/*
 * Drives post-processing on two lists of profiles for each actor: a lens distortion that ramps in
 * during super speed, depth of field that focuses on the current speaker during mission dialogue,
 * and post-exposure tied to the brightness setting. Conversation actions arrive through
 * ConversationActionReceived, which sets the depth-of-field flags and focus targets. Each frame,
 * UpdateBehaviour eases the distortion value and writes depth of field and exposure into every
 * profile. The camera raises PreRenderReceived before rendering, and it writes the distortion into
 * the profiles. In multiplayer with more than one player, that distortion comes from the other
 * player's instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using PRIDETIX.Common.Utility;

public class Actor_ImageEffects : ActorBehaviour
{
    /// <summary>
    /// Both lists are walked in UpdateBehaviour and PreRenderReceived. The void profiles get the
    /// same depth of field and distortion but a narrower exposure range.
    /// </summary>
    [SerializeField]
    private List<PostProcessProfile> _profiles = null;

    [SerializeField]
    private List<PostProcessProfile> _voidProfiles = null;

    /// <summary>
    /// Eased toward -30 while super speed is active and back toward 0 otherwise. PreRenderReceived
    /// reads it from this instance or from the other player's.
    /// </summary>
    public float lensDistortion { get; private set; }

    private Actor_XLR8MovementControl _xlr8MovementControl;
    private Actor_Conversation _conversation;
    private Actor_Camera2 _camera;
    private Actor_Player _player;
    /// <summary>
    /// Set by ConversationActionReceived. Depth of field shows only while this is true and a
    /// conversation that uses depth of field is running.
    /// </summary>
    private bool _depthOfFieldEnabled;
    /// <summary>
    /// When set and _manualDepthOfFieldObject is non-null, focus goes to that object instead of
    /// _speakerPosition. It is cleared whenever depth of field is turned off.
    /// </summary>
    private bool _manualDepthOfFieldControl;
    private Transform _manualDepthOfFieldObject;
    /// <summary>
    /// Already offset one unit above the speaker's position when stored.
    /// </summary>
    private Vector3 _speakerPosition;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _xlr8MovementControl = GetBehaviour<Actor_XLR8MovementControl>();
        _camera = GetBehaviour<Actor_Camera2>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _player = GetBehaviour<Actor_Player>();

        // Subscriptions are made only for behaviours found on the same actor. Without a camera,
        // this class never writes the distortion into the profiles.
        if (_conversation != null)
        {
            _conversation.conversationActionEvent.AddListener(ConversationActionReceived);
        }

        if (_camera != null)
        {
            _camera.cameraRenderEvents.preRenderEvent.AddListener(PreRenderReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        _depthOfFieldEnabled = false;
    }

    /// <summary>
    /// Distortion applies only while super speed exceeds 0.5 and the conversation, if there is one,
    /// has not stopped gameplay. With no Actor_XLR8MovementControl it never applies.
    /// </summary>
    private bool LensDistortionActive()
    {
        if (_xlr8MovementControl == null)
        {
            return false;
        }

        if (_xlr8MovementControl.superSpeedSpeed <= 0.5f)
        {
            return false;
        }

        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        return true;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (LensDistortionActive())
        {
            // Mathf.Lerp clamps t to 0..1. At 60 fps t is about 0.33, so from 0 the value reaches
            // -10 on the first frame; below 20 fps t reaches 1 and the value jumps straight to
            // -30. The release uses a quarter of that rate.
            lensDistortion = Mathf.Lerp(lensDistortion, -30f, Time.deltaTime * 20f);
        }
        else
        {
            lensDistortion = Mathf.Lerp(lensDistortion, 0f, Time.deltaTime * 5f);
        }

        foreach(PostProcessProfile profile in _profiles)
        {
            DepthOfField depthOfField;
            profile.TryGetSettings(out depthOfField);

            if (depthOfField != null)
            {
                // Short-circuit order matters here: currentConversation is read only once
                // conversing is true. Focus distance is measured from the render camera every
                // frame, so it follows camera moves.
                if (_conversation != null
                && _conversation.conversing
                && _depthOfFieldEnabled
                && _conversation.currentConversation.useDepthOfField)
                {
                    depthOfField.active = true;

                    if (_camera != null)
                    {
                        // A manual target is focused one unit above its transform position. When
                        // the target is null, focus falls back to the speaker.
                        if (_manualDepthOfFieldControl && (_manualDepthOfFieldObject != null))
                        {
                            depthOfField.focusDistance.value = Vector3.Distance(_camera.camera.transform.position, _manualDepthOfFieldObject.transform.position + Vector3.up);
                        }
                        else
                        {
                            depthOfField.focusDistance.value = Vector3.Distance(_camera.camera.transform.position, _speakerPosition);
                        }
                    }
                }
                else
                {
                    // Because manual control is dropped here, a later speak action must request a
                    // manual target again.
                    _manualDepthOfFieldControl = false;
                    depthOfField.active = false;
                }
            }

            ColorGrading colorGrading;
            profile.TryGetSettings(out colorGrading);

            if (colorGrading != null)
            {
                // The ranges passed to ExtraMath.Map pair brightness 0–4 with exposure -0.75 to 0,
                // and brightness 4–9 with exposure 0 to 1. Brightness 4 is the neutral point for
                // these profiles.
                float brightnessLevel = 0.25f;
                if (Settings.brightness <= 4)
                {
                    brightnessLevel = ExtraMath.Map(Settings.brightness, 0f, 4f, -0.75f, 0f);
                }
                else
                {
                    brightnessLevel = ExtraMath.Map(Settings.brightness, 4f, 9f, 0f, 1f);
                }

                colorGrading.postExposure.value = brightnessLevel;
            }
        }

        foreach (PostProcessProfile profile in _voidProfiles)
        {
            DepthOfField depthOfField;
            profile.TryGetSettings(out depthOfField);

            if (depthOfField != null)
            {
                if (_conversation != null
                && _conversation.conversing
                && _depthOfFieldEnabled
                && _conversation.currentConversation.useDepthOfField)
                {
                    depthOfField.active = true;

                    if (_camera != null)
                    {
                        if (_manualDepthOfFieldControl && (_manualDepthOfFieldObject != null))
                        {
                            depthOfField.focusDistance.value = Vector3.Distance(_camera.camera.transform.position, _manualDepthOfFieldObject.transform.position + Vector3.up);
                        }
                        else
                        {
                            depthOfField.focusDistance.value = Vector3.Distance(_camera.camera.transform.position, _speakerPosition);
                        }
                    }
                }
                else
                {
                    _manualDepthOfFieldControl = false;
                    depthOfField.active = false;
                }
            }

            ColorGrading colorGrading;
            profile.TryGetSettings(out colorGrading);

            if (colorGrading != null)
            {
                float brightnessLevel = 0.25f;
                if (Settings.brightness <= 4)
                {
                    // Void profiles get a gentler curve: -0.25 to 0 below the neutral point 4, and
                    // 0 to 0.5 above it.
                    brightnessLevel = ExtraMath.Map(Settings.brightness, 0f, 4f, -0.25f, 0f);
                }
                else
                {
                    brightnessLevel = ExtraMath.Map(Settings.brightness, 4f, 9f, 0f, 0.5f);
                }

                colorGrading.postExposure.value = brightnessLevel;
            }
        }

        {
            // The clamp runs after this frame's exposure has been mapped, so the clamped value is
            // what the next frame maps.
            Settings.brightness = Mathf.Clamp(Settings.brightness, 0, 10);
        }
    }

    private void PreRenderReceived()
    {
        // With two or more players, the lead player reads the distortion of the entry at index 1,
        // and any non-lead player reads index 0.
        if ((Multiplayer.multiplayer) && Actor_Player.players.Count > 1)
        {
            if (_player != null)
            {
                Actor_ImageEffects playerImageEffects = null;

                if (_player.isLeadPlayer && Actor_Player.players[1] != null)
                {
                    playerImageEffects = Actor_Player.players[1].GetBehaviour<Actor_ImageEffects>();
                }
                else
                {
                    playerImageEffects = Actor_Player.players[0].GetBehaviour<Actor_ImageEffects>();
                }

                // If that player has no Actor_ImageEffects, the profiles keep whatever distortion
                // they last held.
                if (playerImageEffects != null)
                {
                    foreach (PostProcessProfile profile in _profiles)
                    {
                        LensDistortion lensDistortion;
                        profile.TryGetSettings(out lensDistortion);

                        if (lensDistortion != null)
                        {
                            lensDistortion.intensity.value = playerImageEffects.lensDistortion;
                        }
                    }

                    foreach (PostProcessProfile profile in _voidProfiles)
                    {
                        LensDistortion lensDistortion;
                        profile.TryGetSettings(out lensDistortion);

                        if (lensDistortion != null)
                        {
                            lensDistortion.intensity.value = playerImageEffects.lensDistortion;
                        }
                    }
                }
            }
        }
        else
        {
            // Single player, or multiplayer with only one player: the actor's own eased value is
            // written.
            foreach (PostProcessProfile profile in _profiles)
            {
                LensDistortion lensDistortion;
                profile.TryGetSettings(out lensDistortion);

                if (lensDistortion != null)
                {
                    lensDistortion.intensity.value = this.lensDistortion;
                }
            }

            foreach (PostProcessProfile profile in _voidProfiles)
            {
                LensDistortion lensDistortion;
                profile.TryGetSettings(out lensDistortion);

                if (lensDistortion != null)
                {
                    lensDistortion.intensity.value = this.lensDistortion;
                }
            }
        }
    }

    /// <summary>
    /// Each action first turns depth of field off, so it stays on only if this action turns it back
    /// on. Only speak actions in mission dialogue can move the focus target.
    /// </summary>
    void ConversationActionReceived(ConversationAction conversationAction)
    {
        _depthOfFieldEnabled = false;

        if (conversationAction is ConAct_Speak && conversationAction.parentConversation.conversationType == Conversation.ConversationType.MissionDialogue)
        {
            if (conversationAction.maintainDOF)
            {
                _depthOfFieldEnabled = true;
            }

            ConAct_Speak conAct_Speak = (ConAct_Speak)conversationAction;

            // Finding the speaker both enables depth of field and records its focus point. If no
            // actor matches, _speakerPosition keeps the previous speaker's point.
            Actor_Conversation speakerActor = Actor_Conversation.GetActorByCharacterData(conAct_Speak.characterData);

            if (speakerActor != null)
            {
                _depthOfFieldEnabled = true;
                _speakerPosition = speakerActor.transform.position + Vector3.up;
            }

            if (conAct_Speak.manualDOFCharacter != null)
            {
                _depthOfFieldEnabled = true;
                _manualDepthOfFieldControl = true;

                // If no actor matches the manual character, manual control stays on with the
                // previous _manualDepthOfFieldObject. When that is null, UpdateBehaviour focuses
                // on the speaker instead.
                Actor_Conversation manualDOFActor = Actor_Conversation.GetActorByCharacterData(conAct_Speak.manualDOFCharacter);

                if (manualDOFActor != null)
                {
                    _manualDepthOfFieldObject = manualDOFActor.actor.transform;
                }
            }
            else if (conAct_Speak.manualDOFObject != null)
            {
                _depthOfFieldEnabled = true;
                _manualDepthOfFieldControl = true;
                _manualDepthOfFieldObject = conAct_Speak.manualDOFObject;
            }
            else
            {
                _manualDepthOfFieldControl = false;
            }
        }
        else if (conversationAction.maintainDOF)
        {
            _depthOfFieldEnabled = true;
        }
    }
}
