/*
 * Places a detached camera holder by blending all registered CameraSources instead of picking one.
 * Sources are kept sorted from highest to lowest priorityLevel. Each fixed step starts from the
 * lowest-priority source's position, rotation and field of view and blends toward each higher
 * source by that source's weight; positions get a per-source collision pull-in from _raycastSource
 * first. The yaw rotator is then turned to the holder's flattened heading. Update handles
 * split-screen viewports, LOD mode, a decaying vertical shake and a region agent shown during
 * conversations.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class Actor_Camera2 : ActorBehaviour
{
    /// <summary>
    /// A separate set from Actor_Camera's; a collider whose GameObject is listed never blocks the
    /// pull-in here, and the set is cleared on quit to menu.
    /// </summary>
    public static HashSet<GameObject> blockerIgnoreObjects = new HashSet<GameObject>();

    [SerializeField] private Transform _cameraHolder;
    [SerializeField] private Camera _gameCamera;
    [SerializeField] private Camera _lodCamera;
    /// <summary>
    /// Origin of the sphere casts toward each source's position.
    /// </summary>
    [SerializeField] private Transform _raycastSource;

    [SerializeField] private LODEffect _lodEffect;

    [SerializeField] private Transform _yawRotator;

    [SerializeField] private CameraRenderEvents _cameraRenderEvents;

    [SerializeField] private GameEventData _screenShakeEvent;

    [SerializeField] private GameObject _regionAgent;

    [SerializeField] private FMODUnity.StudioListener _fmodListener;

    private Actor_Player _player;
    private Actor_Rumple _rumple;
    private Actor_Conversation _conversation;

    private float _cameraShakePower;
    private float _cameraShakeTimer;
    private Vector3 _cameraShakeOffset;

    private bool _regionAgentActive;

    /// <summary>
    /// Sorted by descending priorityLevel, so index 0 has the highest priority and the last entry
    /// is where every blend starts.
    /// </summary>
    public List<CameraSource> cameraSources { get; private set; } = new List<CameraSource>();

    public Camera camera
    {
        get { return _gameCamera; }
    }

    public Transform yawRotator
    {
        get { return _yawRotator; }
    }

    public CameraRenderEvents cameraRenderEvents
    {
        get { return _cameraRenderEvents; }
    }

    public FMODUnity.StudioListener fmodListener
    {
        get { return _fmodListener; }
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _player = GetBehaviour<Actor_Player>();
        _rumple = GetBehaviour<Actor_Rumple>();
        _conversation = GetBehaviour<Actor_Conversation>();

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

        // Unparented so the holder moves in world space independently of the actor; because it is
        // no longer a child, TerminateBehaviour destroys it.
        _cameraHolder.parent = null;
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_cameraHolder != null)
        {
            Destroy(_cameraHolder.gameObject);
        }
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        //Position camera
        Vector3 targetPos = GetTargetPosition();
        // The shake offset is added in world space on top of the blended position.
        Quaternion targetRot = GetTargetRotation();
        float targetFOV = GetFOV();

        _cameraHolder.position = targetPos + _cameraShakeOffset;
        _cameraHolder.rotation = targetRot;

        _gameCamera.fieldOfView = targetFOV;

        //Set yaw rotator
        Vector3 dir = _cameraHolder.forward;
        // The yaw rotator follows the holder's heading with pitch removed.
        dir.y = 0.0f;
        _yawRotator.rotation = Quaternion.LookRotation(dir.normalized);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        UpdateScreenSplit();
        UpdateLODEffect();
        // Shake is advanced here in Update, while FixedUpdateBehaviour applies the latest offset.
        UpdateCameraShake();
        UpdateRegionAgent();
    }

    private void UpdateScreenSplit()
    {
        if (_player != null)
        {
            // With the menu open, both cameras are off. In split-screen, the lead player's camera
            // takes the left half and the other camera the right; otherwise, only the lead
            // player's camera renders, full screen.
            if (GameMenu.open)
            {
                _gameCamera.enabled = false;
                _lodCamera.enabled = false;
            }
            else
            {
                _lodCamera.enabled = true;

                if (Multiplayer.multiplayer == true && Multiplayer.cameraSplit == true)
                {
                    if (_player.isLeadPlayer == true)
                    {
                        _gameCamera.rect = new Rect(0, 0, 0.5f, 1);
                        _gameCamera.enabled = true;
                    }
                    else
                    {
                        _gameCamera.rect = new Rect(0.5f, 0, 0.5f, 1);
                        _gameCamera.enabled = true;
                    }
                }
                else
                {
                    if (_player.isLeadPlayer == true)
                    {
                        _gameCamera.rect = new Rect(0, 0, 1, 1);
                        _gameCamera.enabled = true;
                    }
                    else
                    {
                        _gameCamera.rect = new Rect(0, 0, 1, 1);
                        _gameCamera.enabled = false;
                    }
                }
            }
        }
    }

    private void UpdateLODEffect()
    {
        if (_player != null)
        {
            _lodEffect.SetLeadPlayer(_player.isLeadPlayer);
        }

        // Unlike the viewport, the mode is set even with no player or an open menu, falling back
        // to SinglePlayer.
        if (_player != null && Multiplayer.multiplayer == true && Multiplayer.cameraSplit == true)
        {
            if (_player.isLeadPlayer == true)
            {
                _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.Multiplayer1);
            }
            else
            {
                _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.Multiplayer2);
            }
        }
        else
        {
            _lodEffect.SetMultiplayerMode(LODEffect.MultiplayerMode.SinglePlayer);
        }
    }

    private void ScreenShakeReceived(GameEventInfo gameEventInfo)
    {
        ShakeCamera(gameEventInfo.GetFloat("Amount"));
    }

    public void ShakeCamera(float amount)
    {
        // Only a stronger shake raises the power, and the phase restarts only from near-zero power
        // (below 0.001); rumble is forwarded on every call.
        if (_cameraShakePower < amount)
        {
            if (_cameraShakePower < 0.001f)
            {
                ResetCameraShakeTimer();
            }

            _cameraShakePower = amount;
        }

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
        // The phase advances 50 radians per second and is wrapped into 0..2π. Power falls by 1 per
        // second, so a shake of strength a peaks at a×0.333 on Y and fades over a seconds.
        _cameraShakeTimer = Mathf.MoveTowards(_cameraShakeTimer, 10.0f, Time.deltaTime * 50.0f);
        _cameraShakeTimer = Mathf.Repeat(_cameraShakeTimer, 2.0f * Mathf.PI);
        _cameraShakePower = Mathf.MoveTowards(_cameraShakePower, 0.0f, Time.deltaTime * 1.0f);
        _cameraShakeOffset = new Vector3(0.0f, Mathf.Sin(_cameraShakeTimer), 0.0f) * _cameraShakePower * 0.333f;
    }

    private void UpdateRegionAgent()
    {
        // The agent stays on for the lead player until the first update where the conversation is
        // not conversing clears the flag; it turns off on the update after that.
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
    }

    private void UpdateDebug()
    {
        string text = "";
        foreach (var source in cameraSources)
        {
            // Each entry is the tag and the weight with two decimals, followed by four spaces.
            text += source.tag + ": " + source.weight.ToString("0.00") + "    ";
        }

        Debug.Log(text);
    }

    public void AddCameraSource(CameraSource cameraSource)
    {
        // Duplicates are ignored. Sorting puts higher priorityLevel first; List.Sort is not
        // stable, so equal levels may reorder. The destroyEvent subscription removes the source
        // from the list when it fires.
        if (cameraSources.Contains(cameraSource) == false)
        {
            cameraSources.Add(cameraSource);
            cameraSources.Sort((CameraSource x, CameraSource y) => { return y.priorityLevel.CompareTo(x.priorityLevel); });
            cameraSource.destroyEvent.AddListener(CameraSourceDestroyed);
        }
    }

    public float GetFOV()
    {
        // With no sources, the field of view is 60.
        if (cameraSources.Count <= 0)
        {
            return 60.0f;
        }

        // Example: with A (fov 40, weight 0.5) ahead of B (fov 60), the blend starts at B's 60 and
        // Lerps toward A by 0.5, giving 50. The last source's weight is never read, and a weight
        // of 1 on a higher source overrides everything below it.
        float fov = cameraSources[cameraSources.Count - 1].fov;

        for (int i = cameraSources.Count - 2; i >= 0; i--)
        {
            fov = Mathf.Lerp(fov, cameraSources[i].fov, cameraSources[i].weight);
        }

        return fov;
    }

    public Vector3 GetTargetPosition()
    {
        if (cameraSources.Count <= 0)
        {
            // With no sources, the holder goes to the world origin.
            return Vector3.zero;
        }

        // Each source's position gets its collision pull-in before blending, in the same
        // lowest-to-highest order as GetFOV.
        Vector3 position = ApplyRaycasting(cameraSources[cameraSources.Count - 1]);

        for (int i = cameraSources.Count - 2; i >= 0; i--)
        {
            Vector3 newPosition = ApplyRaycasting(cameraSources[i]);
            position = Vector3.Lerp(position, newPosition, cameraSources[i].weight);
        }

        return position;
    }

    private Vector3 ApplyRaycasting(CameraSource cameraSource)
    {
        if (cameraSource.raycastBlocking == true)
        {
            // The sphere of radius 0.2 starts raycastBufferDistance along the line toward the
            // source and covers the rest of it, hitting Ground and Trigger layers including
            // triggers. SphereCastAll order is not guaranteed, so hits are sorted and the nearest
            // one passing HitValid replaces the full length.
            Vector3 direction = cameraSource.position - _raycastSource.position;
            float magnitude = direction.magnitude;
            direction /= magnitude;

            var hits = new List<RaycastHit>(Physics.SphereCastAll(_raycastSource.position + (direction * cameraSource.raycastBufferDistance), 0.2f, direction, magnitude - cameraSource.raycastBufferDistance, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Trigger")), QueryTriggerInteraction.Collide));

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
                magnitude = hits[hitIndex].distance;
            }

            // A closer distance is taken at once, while a farther one eases in by Lerp with
            // deltaTime×4; inside FixedUpdate, Unity's deltaTime is the fixed step. For example,
            // with a 0.02 s step, going from 2 toward 6 gives 2.32. With smoothing off, the
            // distance always snaps.
            if (magnitude < cameraSource.currentRaycastDistance || cameraSource.raycastSmoothing == false)
            {
                cameraSource.currentRaycastDistance = magnitude;
            }
            else
            {
                cameraSource.currentRaycastDistance = Mathf.Lerp(cameraSource.currentRaycastDistance, magnitude, Time.deltaTime * 4.0f);
            }

            // The result lies on the line from _raycastSource toward the source's position, at the
            // current distance.
            return _raycastSource.position + (direction * cameraSource.currentRaycastDistance);
        }

        // Sources without blocking contribute their position unchanged.
        return cameraSource.position;
    }

    private bool HitValid(RaycastHit hit)
    {
        if (blockerIgnoreObjects.Contains(hit.collider.gameObject) == true)
        {
            return false;
        }

        // A Trigger-layer collider blocks only if it carries a WaterZone; listed objects never
        // block.
        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Trigger") && hit.collider.GetComponent<WaterZone>() == null)
        {
            return false;
        }

        return true;
    }

    public Quaternion GetTargetRotation()
    {
        if (cameraSources.Count <= 0)
        {
            // With no sources, the rotation is identity.
            return Quaternion.identity;
        }

        // Slerped in the same order and with the same weights as GetFOV.
        Quaternion rotation = cameraSources[cameraSources.Count - 1].rotation;

        for (int i = cameraSources.Count - 2; i >= 0; i--)
        {
            rotation = Quaternion.Slerp(rotation, cameraSources[i].rotation, cameraSources[i].weight);
        }

        return rotation;
    }

    private void CameraSourceDestroyed(CameraSource cameraSource)
    {
        // Removal keeps the remaining order, so no re-sort is needed.
        cameraSources.Remove(cameraSource);
    }

    private void QuitReceived()
    {
        blockerIgnoreObjects.Clear();
    }

    private void ConversationStartReceived(Conversation conversation)
    {
        if (conversation.useRegionLoadingOnCamera == true)
        {
            _regionAgentActive = true;
        }
    }
}
