/*
 * Drives a rig of nested transforms (pivot, yaw, pitch, roll, holder) from a CameraState supplied
 * while a priority-sorted list of CameraBehaviours runs its last entry. Only that top behaviour is
 * updated each frame and fixed step. The fixed step then copies the current state onto the rig,
 * adjusts the field of view using the time since a landed attack, and pulls the roll rotator
 * toward the pitch rotator when a sphere cast finds a blocker. Update also decays a vertical
 * screen shake, picks split-screen viewports and LOD modes, and toggles a region agent during
 * conversations. PauseCamera or trailer tools freeze the rig, but the region agent and LOD
 * lead-player flag keep updating.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;

public class Actor_Camera : ActorBehaviour
{
    /// <summary>
    /// Shared by every Actor_Camera instance: a collider whose GameObject is in this set never
    /// counts as a blocker in HitValid. The set is cleared when quitting to the menu.
    /// </summary>
    public static HashSet<GameObject> blockerIgnoreObjects = new HashSet<GameObject>();

    /// <summary>
    /// Detached from the actor in InitializeBehaviour and destroyed in TerminateBehaviour; it is
    /// placed in world space each fixed step, while the transforms below it take local values.
    /// </summary>
    [SerializeField] private Transform _pivot;
    [SerializeField] private Transform _yawRotator;
    [SerializeField] private Transform _pitchRotator;
    [SerializeField] private Transform _rollRotator;
    [SerializeField] private Transform _cameraHolder;

    [SerializeField] private Camera _camera;
    [SerializeField] private Camera _lodCamera;
    [SerializeField] private LODEffect _lodEffect;

    [SerializeField] private CamBehav_PlayerNew _playerBehaviour;
    [SerializeField] private List<CameraBehaviour> _cameraBehaviours;

    [SerializeField] private GameEventData _screenShakeEvent;

    [SerializeField] private FMODUnity.StudioListener _fmodListener;

    [SerializeField] private GameObject _regionAgent;
    [SerializeField] private CameraRenderEvents _cameraRenderEvents;

    /// <summary>
    /// Distance from the pitch rotator at which the roll rotator is placed when raycast blocking is
    /// on; it drops at once to a closer hit but can grow back gradually when smoothing is enabled.
    /// </summary>
    private float _currentDistance;

    /// <summary>
    /// Top behaviour from the last UpdatePriorities; passed to every SetHasPriority call and
    /// compared there to detect a change of top behaviour.
    /// </summary>
    private CameraBehaviour _mostRecentBehaviour;
    private Actor_Player _player;
    private Actor_Attack _attack;
    private Actor_Conversation _conversation;
    private Actor_Rumple _rumple;

    /// <summary>
    /// Shake strength, reduced by 1 per second in UpdateCameraShake.
    /// </summary>
    private float _cameraShakePower;
    /// <summary>
    /// Sine phase in radians, wrapped into 0..2π.
    /// </summary>
    private float _cameraShakeTimer;
    /// <summary>
    /// Vertical displacement added to the holder's local position each fixed step.
    /// </summary>
    private Vector3 _cameraShakeOffset;

    /// <summary>
    /// Seconds since the last landed attack, counting up to a cap of 100; it starts at that cap, so
    /// no attack FOV change is in effect before the first hit.
    /// </summary>
    private float _timeSinceAttackLanded;

    /// <summary>
    /// Captured in InitializeBehaviour so ResetYawRotator can undo OverrideYawRotator.
    /// </summary>
    private Transform _orgYawRotator;

    private bool _paused;

    /// <summary>
    /// Set when a conversation asking for region loading starts; cleared in UpdateBehaviour once
    /// the conversation is no longer running.
    /// </summary>
    private bool _regionAgentActive;

    public Transform cameraHolder
    {
        get { return _cameraHolder; }
    }

    public Transform yawRotator
    {
        get { return _yawRotator; }
    }

    public Transform rollRotator
    {
        get { return _rollRotator; }
    }

    public Transform pitchRotator
    {
        get { return _pitchRotator; }
    }

    public Camera camera
    {
        get { return _camera; }
    }

    public FMODUnity.StudioListener fmodListener
    {
        get { return _fmodListener; }
    }

    public CameraRenderEvents cameraRenderEvents
    {
        get { return _cameraRenderEvents; }
    }

    public Actor_Input input { get; private set; }
    public CameraState currentCameraState { get; private set; }

    /// <summary>
    /// Duplicates are ignored. The new behaviour is initialized with this actor, then the list is
    /// sorted ascending by GetCameraPriority so the highest priority ends up last, which is the
    /// slot treated as active everywhere in this class. List.Sort is not stable, so behaviours with
    /// equal priority may change order.
    /// </summary>
    public void AddCameraBehaviour(CameraBehaviour newCameraBehaviour)
    {
        if (_cameraBehaviours.Contains(newCameraBehaviour) == false)
        {
            newCameraBehaviour.Initialize(actor);
            _cameraBehaviours.Add(newCameraBehaviour);
			_cameraBehaviours.Sort((CameraBehaviour x, CameraBehaviour y) => { return x.GetCameraPriority().CompareTo(y.GetCameraPriority()); });
            UpdatePriorities();
        }
    }

    public void RemoveCameraBehaviour(CameraBehaviour cameraBehaviour)
    {
        // SetHasPriority(false) is called even if the behaviour was not in the list;
        // _mostRecentBehaviour still holds the old top here because UpdatePriorities runs
        // afterwards.
        _cameraBehaviours.Remove(cameraBehaviour);
        cameraBehaviour.SetHasPriority(false, _mostRecentBehaviour);
        UpdatePriorities();
    }

    public bool HasCameraBehaviour(CameraBehaviour cameraBehaviour)
    {
        if (cameraBehaviour == null) return false;
        return _cameraBehaviours.Contains(cameraBehaviour);
    }

    public void SetCameraState(CameraState newCameraState)
    {
        currentCameraState = newCameraState;
    }

    public void PauseCamera()
    {
        _paused = true;
    }

    public void ResumeCamera()
    {
        _paused = false;
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        input = GetBehaviour<Actor_Input>();
        _player = GetBehaviour<Actor_Player>();
        _attack = GetBehaviour<Actor_Attack>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _rumple = GetBehaviour<Actor_Rumple>();

        // Attack and conversation behaviours are optional on the actor; the quit and screen-shake
        // subscriptions are made unconditionally.
        if (_attack != null)
        {
            _attack.attackLandedEvent.AddListener(AttackLandedReceived);
        }

        if (_conversation != null)
        {
            _conversation.startConversationEvent.AddListener(ConversationStartReceived);
        }

        Quitting.quitToMenuEvent.AddListener(QuitReceived);

        _screenShakeEvent.AddListener(ScreenShakeReceived);
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // Unparenting lets the pivot be placed in world space without inheriting the actor's
        // movement; because it is no longer a child, TerminateBehaviour has to destroy it
        // explicitly.
        _pivot.parent = null;

        // Behaviours assigned in the inspector are initialized here; AddCameraBehaviour
        // initializes later ones.
        foreach (var behaviour in _cameraBehaviours)
        {
            behaviour.Initialize(actor);
        }

        UpdatePriorities();

        _timeSinceAttackLanded = 100;
        _orgYawRotator = _yawRotator;
    }

    private void ScreenShakeReceived(GameEventInfo gameEventInfo)
    {
        ShakeCamera(gameEventInfo.GetFloat("Amount"));
    }

    public void ShakeCamera(float amount)
    {
        // Only a stronger shake raises the power; a weaker one neither lowers nor restarts it. The
        // phase resets to zero only when the previous shake had almost died out (below 0.001), so
        // a shake arriving mid-oscillation continues from the current phase.
        if (_cameraShakePower < amount)
        {
            if (_cameraShakePower < 0.001f)
            {
                ResetCameraShakeTimer();
            }

            _cameraShakePower = amount;
        }

        // Rumble is sent on every call, including calls too weak to change the visual shake.
        if (_rumple != null)
        {
            _rumple.PerformRumple(amount);
        }
    }

    private void ResetCameraShakeTimer()
    {
        _cameraShakeTimer = 0.0f;
    }

    private void UpdateCameraShake()
    {
        // The timer advances 50 radians per second and is wrapped into 0..2π right after, so it
        // stays below the target of 10. Power falls by 1 per second, so a shake of 1 starts with a
        // peak offset of 0.333 on Y and fades out in one second.
        _cameraShakeTimer = Mathf.MoveTowards(_cameraShakeTimer, 10.0f, Time.deltaTime * 50.0f);
        _cameraShakeTimer = Mathf.Repeat(_cameraShakeTimer, 2.0f * Mathf.PI);
        _cameraShakePower = Mathf.MoveTowards(_cameraShakePower, 0.0f, Time.deltaTime * 1.0f);
        _cameraShakeOffset = new Vector3(0.0f, Mathf.Sin(_cameraShakeTimer), 0.0f) * _cameraShakePower * 0.333f;
    }

    private void UpdatePriorities()
    {
        // Exactly the last behaviour is told it has priority, and all others are told they don't;
        // on an empty list nothing is called and _mostRecentBehaviour becomes null.
        for (int i = 0; i < _cameraBehaviours.Count; i++)
        {
            if (i == _cameraBehaviours.Count - 1)
            {
                _cameraBehaviours[i].SetHasPriority(true, _mostRecentBehaviour);
            }
            else
            {
                _cameraBehaviours[i].SetHasPriority(false, _mostRecentBehaviour);
            }
        }

        var prevBehaviour = _mostRecentBehaviour;
        _mostRecentBehaviour = null;
        if (_cameraBehaviours.Count > 0)
        {
            _mostRecentBehaviour = _cameraBehaviours[_cameraBehaviours.Count - 1];
        }

        // When the top behaviour changes to a CamBehav_Player, and the old top was absent or asks
        // to snap, _currentDistance is set to 10. The next blocking pass then snaps straight to
        // any distance under 10 instead of easing outward from the previous value.
        if (prevBehaviour != _mostRecentBehaviour)
        {
            if (prevBehaviour == null || prevBehaviour.SnapOnLosePriority() == true)
            {
                if (_mostRecentBehaviour != null && _mostRecentBehaviour is CamBehav_Player)
                {
                    _currentDistance = 10.0f;
                }
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Unity's overloaded null check also skips a pivot that was already destroyed.
        if (_pivot != null)
        {
            Destroy(_pivot.gameObject);
        }
    }

    public override void UpdateBehaviour()
    {
        // When paused or with trailer tools on, the base update, shake decay, attack timer, top
        // behaviour and viewport setup are all skipped; the region agent and LOD lead-player flag
        // below still update.
        if (CanUpdateCamera() == true)
        {
            base.UpdateBehaviour();

            UpdateCameraShake();

            _timeSinceAttackLanded = Mathf.MoveTowards(_timeSinceAttackLanded, 100.0f, Time.deltaTime);

            if (_cameraBehaviours.Count > 0)
            {
                _cameraBehaviours[_cameraBehaviours.Count - 1].UpdateBehaviour();
            }

            //Multiplayer
            if (_player != null)
            {
                // With the menu open, both cameras are off. In split-screen, the lead player's
                // camera takes the left half and the other camera the right; without split, only
                // the lead player's camera renders, full screen.
                if (GameMenu.open)
                {
                    _camera.enabled = false;
                    _lodCamera.enabled = false;
                }
                else
                {
                    _lodCamera.enabled = true;
                    if (Multiplayer.multiplayer == true && Multiplayer.cameraSplit == true)
                    {
                        if (_player.isLeadPlayer == true)
                        {
                            _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.Multiplayer1);
                            _camera.rect = new Rect(0, 0, 0.5f, 1);
                            _camera.enabled = true;
                        }
                        else
                        {
                            _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.Multiplayer2);
                            _camera.rect = new Rect(0.5f, 0, 0.5f, 1);
                            _camera.enabled = true;
                        }
                    }
                    else
                    {
                        if (_player.isLeadPlayer == true)
                        {
                            _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.SinglePlayer);
                            _camera.rect = new Rect(0, 0, 1, 1);
                            _camera.enabled = true;
                        }
                        else
                        {
                            _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.SinglePlayer);
                            _camera.rect = new Rect(0, 0, 1, 1);
                            _camera.enabled = false;
                        }
                    }
                }
            }
        }

        // The agent stays on for the lead player while the flag is set. The flag clears on the
        // first update where the conversation is not conversing, so the agent turns off on the
        // following update; without an Actor_Conversation, the flag never clears here.
        if (_player != null && _player.isLeadPlayer == true && _regionAgentActive == true)
        {
            _regionAgent.SetActive(true);

            if (_conversation != null)
            {
                if (_conversation.conversing == false)
                {
                    _regionAgentActive = false;
                }
            }
        }
        else
        {
            _regionAgent.SetActive(false);
        }

        if (_player != null)
        {
            _lodEffect.SetLeadPlayer(_player.isLeadPlayer);
        }
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        if (CanUpdateCamera() == true)
        {
            if (_cameraBehaviours.Count > 0)
            {
                _cameraBehaviours[_cameraBehaviours.Count - 1].FixedUpdateBehaviour();
            }

            // The time since the last hit is passed through ExtraMath.Map over 0..0.175 seconds,
            // and the result is clamped into 0..2.5 before being added to the state's field of
            // view.
            float fovAdd = ExtraMath.Map(_timeSinceAttackLanded, 0.0f, 0.175f, 0.0f, 2.5f);
            fovAdd = Mathf.Clamp(fovAdd, 0.0f, 2.5f);

            // The state is written from the outermost transform inward: the pivot in world space,
            // then each rotator and the holder in its parent's space. The world positions read
            // below depend on this order.
            _pivot.position = currentCameraState.pivotPosition;
            _pivot.rotation = currentCameraState.pivotRotation;

            _yawRotator.localPosition = currentCameraState.yawPosition;
            _yawRotator.localRotation = currentCameraState.yawRotation;

            _pitchRotator.localPosition = currentCameraState.pitchPosition;
            _pitchRotator.localRotation = currentCameraState.pitchRotation;

            _rollRotator.localPosition = currentCameraState.rollPosition;
            _rollRotator.localRotation = currentCameraState.rollRotation;

            _cameraHolder.localPosition = currentCameraState.holderPosition + _cameraShakeOffset;
            _cameraHolder.localRotation = currentCameraState.holderRotation;

            _camera.fieldOfView = currentCameraState.fieldOfView + fovAdd;

            // The state's roll position sets the unobstructed length, and blocking can only
            // shorten it. The sphere of radius 0.2 starts 0.25 behind the pitch rotator and sweeps
            // backward along its forward axis over the remaining length, hitting Ground and
            // Trigger layers including triggers.
            float rayDistance = Vector3.Distance(_pitchRotator.position, _rollRotator.position);
            if (currentCameraState.raycastBlocking == true)
            {
                var hits = new List<RaycastHit>(Physics.SphereCastAll(_pitchRotator.position - (_pitchRotator.forward * 0.25f), 0.2f, -_pitchRotator.forward, rayDistance - 0.25f, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Trigger")), QueryTriggerInteraction.Collide));

                // SphereCastAll returns hits in no guaranteed order, so they are sorted and the
                // nearest hit passing HitValid is used; if none pass, the full length stays.
                hits.Sort((RaycastHit x, RaycastHit y) => { return x.distance.CompareTo(y.distance); });
                int hitIndex = -1;
                for (int i = 0; i < hits.Count; i++)
                {
                    if (HitValid(hits[i]) == true)
                    {
                        hitIndex = i;
                        break;
                    }
                }

                if (hitIndex >= 0)
                {
                    rayDistance = hits[hitIndex].distance;
                }

                // Moving closer snaps immediately, while moving out eases by Lerp with factor
                // fixedDeltaTime×4. For example, at 0.02 s per step, going from 2 toward 6 gives
                // 2.32 after one step. With smoothing off, the distance always snaps.
                if (rayDistance < _currentDistance || currentCameraState.raycastBlockingSmoothing == false)
                {
                    _currentDistance = rayDistance;
                }
                else
                {
                    _currentDistance = Mathf.Lerp(_currentDistance, rayDistance, Time.fixedDeltaTime * 4.0f);
                }

                // The roll rotator moves along the pitch-to-roll line, so only its distance
                // changes, not its direction.
                Vector3 direction = _rollRotator.position - _pitchRotator.position;
                float dist = direction.magnitude;
                direction /= dist;

                _rollRotator.position = _pitchRotator.position + (direction * _currentDistance);
            }
            else
            {
                // Without blocking, the distance tracks the unobstructed length, so turning
                // blocking back on starts from there.
                _currentDistance = rayDistance;
            }
        }
    }

    private bool CanUpdateCamera()
    {
        if (Camera_TrailerTools.trailerToolsEnabled == true)
        {
            return false;
        }

        if (_paused == true)
        {
            return false;
        }

        return true;
    }

    private bool HitValid(RaycastHit hit)
    {
        // Listed objects never block.
        if (blockerIgnoreObjects.Contains(hit.collider.gameObject) == true)
        {
            return false;
        }

        // A Trigger-layer collider blocks only if it carries a WaterZone; any other hit blocks.
        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Trigger") && hit.collider.GetComponent<WaterZone>() == null)
        {
            return false;
        }

        return true;
    }

    private void AttackLandedReceived(DamageInfo damageInfo)
    {
        // Restarts the timer read by the FOV calculation in FixedUpdateBehaviour.
        _timeSinceAttackLanded = 0.0f;
    }

    public void AlignPlayerCamera(Vector3 rotation)
    {
        // Goes to the serialized CamBehav_PlayerNew whether or not it currently has priority.
        _playerBehaviour.AlignToRotation(rotation);
    }

    private void QuitReceived()
    {
        blockerIgnoreObjects.Clear();
    }

    public void OverrideYawRotator(Transform newRotator)
    {
        // Later fixed steps write the state's yaw values into this transform, and the yawRotator
        // property returns it.
        _yawRotator = newRotator;
    }

    public void ResetYawRotator()
    {
        _yawRotator = _orgYawRotator;
    }

    private void ConversationStartReceived(Conversation conversation)
    {
        if (conversation.useRegionLoadingOnCamera == true)
        {
            _regionAgentActive = true;
        }
    }

    /// <summary>
    /// Full pose the rig is driven to each fixed step; pivot values are world space, the rest are
    /// local to their parent transform.
    /// </summary>
    [System.Serializable]
    public struct CameraState
    {
        public Vector3 pivotPosition;
        public Quaternion pivotRotation;

        public Vector3 yawPosition;
        public Quaternion yawRotation;

        public Vector3 pitchPosition;
        public Quaternion pitchRotation;

        public Vector3 rollPosition;
        public Quaternion rollRotation;

        public Vector3 holderPosition;
        public Quaternion holderRotation;

        /// <summary>
        /// Base field of view, before the attack-timer adjustment is added.
        /// </summary>
        public float fieldOfView;

        /// <summary>
        /// Turns on the collision pull-in of the roll rotator; smoothing eases it back out instead
        /// of snapping.
        /// </summary>
        public bool raycastBlocking;
        public bool raycastBlockingSmoothing;
    }
}
