/*
 * Keeps one UI icon per Minimap marker and places it each frame relative to the current actor.
 * Icons are added and removed only when Minimap.markersUpdated fires, and each one is paired with
 * its marker in _iconDict. UpdateIcons then turns each marker's world position into a
 * player-relative offset, rotates it by the camera yaw, and scales and shifts it into UI space.
 * Markers that stick to the edge are clamped into a fixed outline. The element hides during
 * cutscenes and while a conversation stops gameplay.
 */
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HUD_Minimap : HUD_Element
{
    [SerializeField] private Transform _iconsParentMasked = null;
    [SerializeField] private Transform _iconsParentNotMasked = null;
    [SerializeField] private GameObject _iconPrefab = null;
    /// <summary>
    /// Scale from world units to UI units, applied after rotation; _positionOffset is added
    /// afterwards.
    /// </summary>
    [SerializeField] private float _positionMultiplier = 0.0f;
    [SerializeField] private Vector2 _positionOffset = Vector2.zero;

    private Actor_Camera _cameraOld = null;
    private Actor_Camera2 _camera = null;
    private Actor_Conversation _conversation = null;

    private Transform _yawRotator = null;
    /// <summary>
    /// Keys are the icon objects and values are their markers. A lookup by marker goes through
    /// ContainsValue, which scans every entry.
    /// </summary>
    private Dictionary<GameObject, MinimapMarker> _iconDict = new Dictionary<GameObject, MinimapMarker>();

    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();
        _cameraOld = _currentActor.GetBehaviour<Actor_Camera>();
        _camera = _currentActor.GetBehaviour<Actor_Camera2>();
        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();

        // Either camera behaviour can supply the yaw rotator; when both exist, the one from
        // Actor_Camera2 wins because it is assigned last.
        if (_cameraOld != null)
        {
            _yawRotator = _cameraOld.yawRotator;
        }

        if (_camera != null)
        {
            _yawRotator = _camera.yawRotator;
        }
    }

    public override bool CanDisplay()
    {
        // The minimap is hidden when a conversation stops gameplay or a cutscene is running;
        // otherwise the base rules decide.
        if(_conversation != null)
        {
            if(_conversation.gameplayStopped)
            {
                return false;
            }
        }

        if(Cutscenes.inCutscene)
        {
            return false;
        }

        return base.CanDisplay();
    }

    void Awake()
    {
        Minimap.markersUpdated.AddListener(MinimapUpdateReceived);
    }

    protected override void Update()
    {
        base.Update();
        UpdateIcons();
    }

    void MinimapUpdateReceived()
    {
        //Add new markers
        foreach (MinimapMarker marker in Minimap.markers)
        {
            if (!_iconDict.ContainsValue(marker))
            {
                // Edge-sticking markers are parented outside the mask and all other markers inside
                // it.
                GameObject newIcon = Instantiate(_iconPrefab, marker.stickToEdge ? _iconsParentNotMasked : _iconsParentMasked);
                newIcon.GetComponent<Image>().sprite = marker.sprite;
                newIcon.transform.localScale = Vector3.one * marker.scale;
                _iconDict.Add(newIcon, marker);
            }
        }

        //Remove old markers
        HashSet<GameObject> removeSet = new HashSet<GameObject>();
        foreach (GameObject key in _iconDict.Keys)
        {
            // An icon is destroyed when its marker is null or is no longer in Minimap.markers.
            if (_iconDict[key] == null)
            {
                removeSet.Add(key);
            }
            else if (!Minimap.markers.Contains(_iconDict[key]))
            {
                removeSet.Add(key);
            }
        }

        foreach(GameObject target in removeSet)
        {
            _iconDict.Remove(target);
            Destroy(target);
        }
    }

    void UpdateIcons()
    {
        //Middle is always player position & the bounds are defined by the world length. Right is East and top is North.
        Vector3 playerPosition = Vector3.zero;

        // With no current actor, positions are measured from the world origin.
        if (_parentHud.currentActor != null)
        {
            playerPosition = _parentHud.currentActor.transform.position;
        }

        float yawRotatorYaw = 0.0f;
        if (_yawRotator != null)
        {
            yawRotatorYaw = _yawRotator.eulerAngles.y;
        }

        //Calculate the appropriate UI position for each marker and assign it
        foreach (GameObject icon in _iconDict.Keys)
        {
            MinimapMarker marker = _iconDict[icon];
            Vector3 markerPosition = marker.worldPosition;

            if(marker.stickToEdge)
            {
                // An edge marker farther than 30 units is pulled onto a 30-unit radius in the same
                // direction. For example, a marker 100 units due east ends up 30 units east.
                float maxMarkerDistance = 30.0f;

                if(Vector3.Distance(markerPosition, playerPosition) > maxMarkerDistance)
                {
                    markerPosition = playerPosition + ((markerPosition - playerPosition).normalized * maxMarkerDistance);
                }
            }

            //Get the player-relative position & rotate to the yaw rotator
            markerPosition -= playerPosition;
            // The offset is turned around world up by the negated yaw of the rotator before it is
            // flattened to 2D.
            markerPosition = markerPosition.RotatePointAroundAxis(-yawRotatorYaw, Vector3.up);

            //Convert to UI space
            Vector2 uiPosition = markerPosition.XZ();

            //Apply zoom
            uiPosition *= _positionMultiplier;
            uiPosition += _positionOffset;

            //Clamp to the bounding box
            if(marker.stickToEdge)
            {
                // The outline has a sloped left edge x = (y − 730) / 15, a right edge x = 43.5, a
                // sloped top y = 0.08x + 45 and a bottom y = −41. At y = 0 the left limit is about
                // −48.7, and at x = 43.5 the top limit is 48.48. Each clamp moves a coordinate
                // that the sloped limits depend on, so the pass is run a second time.
                Vector2 clampMin = uiPosition;
                clampMin.x = (uiPosition.y - 730.0f) / 15.0f;
                if (uiPosition.x < clampMin.x) uiPosition.x = clampMin.x;

                Vector2 clampMax = uiPosition;
                clampMax.x = 43.5f;
                if (uiPosition.x > clampMax.x) uiPosition.x = clampMax.x;

                Vector2 clampUpper = uiPosition;
                clampUpper.y = (uiPosition.x * 0.08f) + 45.0f;
                if (uiPosition.y > clampUpper.y) uiPosition.y = clampUpper.y;

                Vector2 clampLower = uiPosition;
                clampLower.y = -41.0f;
                if (uiPosition.y < clampLower.y) uiPosition.y = clampLower.y;

                clampMin = uiPosition;
                clampMin.x = (uiPosition.y - 730.0f) / 15.0f;
                if (uiPosition.x < clampMin.x) uiPosition.x = clampMin.x;

                clampMax = uiPosition;
                clampMax.x = 43.5f;
                if (uiPosition.x > clampMax.x) uiPosition.x = clampMax.x;

                clampUpper = uiPosition;
                clampUpper.y = (uiPosition.x * 0.08f) + 45.0f;
                if (uiPosition.y > clampUpper.y) uiPosition.y = clampUpper.y;

                clampLower = uiPosition;
                clampLower.y = -41.0f;
                if (uiPosition.y < clampLower.y) uiPosition.y = clampLower.y;
            }

            //Apply
            icon.GetComponent<RectTransform>().anchoredPosition = uiPosition;

            //Rotate if needed
            if(marker.useRotation)
            {
                // The icon is turned by the camera yaw minus the marker's own rotation; otherwise
                // it stays upright.
                icon.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, yawRotatorYaw - marker.rotation);
            }
            else
            {
                icon.transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Destroys every icon and empties the dictionary. Markers still listed in Minimap.markers get
    /// new icons at the next markersUpdated event.
    /// </summary>
    void ClearEnemies()
    {
        foreach (GameObject key in _iconDict.Keys)
        {
            Destroy(key);
        }
        _iconDict.Clear();
    }
}
