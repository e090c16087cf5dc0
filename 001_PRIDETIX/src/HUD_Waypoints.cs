/*
 * Keeps one HUD_Waypoint marker per entry in Waypoints.waypoints and places each on the canvas
 * every frame. Update first instantiates markers for waypoints that lack one. It then walks the
 * markers backwards, destroying those whose waypoint is null or no longer listed and projecting
 * the rest through the parent HUD's camera. A waypoint in front of the camera and within 200
 * canvas units of the centre shows its icon there; otherwise an arrow pinned on a 200-unit circle
 * points toward it. CanDisplay suppresses the HUD while a conversation has stopped gameplay.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_Waypoints : HUD_Element
{
    [SerializeField] RectTransform _canvas = null;
    [SerializeField] GameObject _waypointPrefab = null;
    [SerializeField] Transform _waypointParent = null;
    [SerializeField] Sprite _defaultSprite = null;
    [SerializeField] Sprite _defaultArrowSprite = null;

    Actor_Conversation _conversation = null;
    Actor_Player _player = null;

    List<HUD_Waypoint> _hudWaypoints = new List<HUD_Waypoint>();

    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
        _player = _currentActor.GetBehaviour<Actor_Player>();
    }

    public override bool CanDisplay()
    {
        if( _conversation != null && _conversation.gameplayStopped )
            return false;
        
        return base.CanDisplay();
    }

    protected override void Update()
    {
        base.Update();

        // Without an actor or camera, no marker is created, moved or destroyed this frame.
        if( _parentHud.currentActor == null || _parentHud.currentCamera == null )
            return;

        foreach( Waypoint waypoint in Waypoints.waypoints )
        {
            bool found = false;

            // Linear search per waypoint, so each frame costs markers times waypoints comparisons.
            if( _hudWaypoints.Find( x => x.waypoint == waypoint ) != null )
                found = true;

            if( !found )
            {
                GameObject newWaypoint = Instantiate( _waypointPrefab , _waypointParent );
                newWaypoint.GetComponent<HUD_Waypoint>().Initialize( waypoint );
                _hudWaypoints.Add( newWaypoint.GetComponent<HUD_Waypoint>() );
            }
        }

        // Iterating from the end lets RemoveAt drop a marker without skipping the next one.
        for( int i = _hudWaypoints.Count - 1; i >= 0; i-- )
        {
            HUD_Waypoint currentWaypoint = _hudWaypoints[i];

            if( currentWaypoint.waypoint != null && Waypoints.waypoints.Contains( currentWaypoint.waypoint ) )
            {
                // Viewport x and y run from 0 to 1 across the screen, and z is the depth in front
                // of the camera.
                Vector3 position = _parentHud.currentCamera.WorldToViewportPoint( currentWaypoint.waypoint.position );

                bool showWaypoint = true;

                // Player1 markers are hidden from a non-lead player and Player2 markers from the
                // lead player. Without an Actor_Player component, both are shown.
                if( currentWaypoint.waypoint.displayType == Waypoint.DisplayType.Player1 )
                {
                    if( _player != null && !_player.isLeadPlayer )
                    {
                        showWaypoint = false;
                    }
                }
                else if( currentWaypoint.waypoint.displayType == Waypoint.DisplayType.Player2 )
                {
                    if( _player != null && _player.isLeadPlayer )
                    {
                        showWaypoint = false;
                    }
                }

                bool behind = false;

                // A negative z means the point is behind the camera. Its x and y are negated, and
                // the behind flag forces arrow mode below.
                if( position.z < 0 )
                {
                    behind = true;
                    position.x = -position.x;
                    position.y = -position.y;
                }

                // Converts to canvas units around the centre: on a 1920 by 1080 canvas, viewport
                // (0.75, 0.5) becomes (480, 0).
                position.x *= _canvas.rect.width;
                position.x -= _canvas.rect.width / 2.0f;
                position.y *= _canvas.rect.height;
                position.y -= _canvas.rect.height / 2.0f;

                float cachedDistance = new Vector2( position.x , position.y ).magnitude;
                Vector2 normalized = new Vector2( position.x , position.y ) / cachedDistance;
                float angle = Mathf.Atan2( normalized.y , normalized.x );
                float maxDistance = 200.0f;

                if( !showWaypoint )
                {
                    currentWaypoint.arrowImage.enabled = false;
                    currentWaypoint.waypointImage.enabled = false;
                }
                else if( cachedDistance > maxDistance || behind )
                {
                    // Continuing the example, 480 exceeds 200, so the arrow sits at (200, 0). An
                    // angle of 0 radians times 57.29578 degrees per radian, minus 90, gives a z
                    // rotation of -90.
                    position.x = normalized.x * maxDistance;
                    position.y = normalized.y * maxDistance;
                    currentWaypoint.arrowImage.enabled = true;
                    currentWaypoint.waypointImage.enabled = false;
                    currentWaypoint.arrowImage.transform.localRotation = Quaternion.Euler( 0.0f , 0.0f , angle * 57.29578f - 90.0f );

                    // Sprites come from the waypoint itself only when usesOverrides is set;
                    // otherwise the HUD's defaults apply.
                    if( currentWaypoint.waypoint.usesOverrides )
                    {
                        currentWaypoint.arrowImage.sprite = currentWaypoint.waypoint.overrideArrowSprite;
                    }
                    else
                    {
                        currentWaypoint.arrowImage.sprite = _defaultArrowSprite;
                    }
                }
                else
                {
                    currentWaypoint.arrowImage.enabled = false;
                    currentWaypoint.waypointImage.enabled = true;

                    if( currentWaypoint.waypoint.usesOverrides )
                    {
                        currentWaypoint.waypointImage.sprite = currentWaypoint.waypoint.overrideSprite;
                    }
                    else
                    {
                        currentWaypoint.waypointImage.sprite = _defaultSprite;
                    }
                }

                // Hidden markers are still moved; only their images and text are blanked.
                currentWaypoint.GetComponent<RectTransform>().anchoredPosition = position;

                // Distance is measured from two units above the actor, not from the camera.
                float distance = Vector3.Distance( _parentHud.currentActor.transform.position + Vector3.up * 2.0f , currentWaypoint.waypoint.position );
                int roundedDistance = Mathf.RoundToInt( distance );

                // Rounded distances under 1000 read in whole metres. From 1000 up they read in
                // kilometres with one decimal, so 999.6 rounds to 1000 and shows 1.0 km, and 1534
                // shows 1.5 km.
                if( !showWaypoint )
                {
                    currentWaypoint.distanceText.text = "";
                }
                else if( roundedDistance < 1000 )
                {
                    currentWaypoint.distanceText.text = string.Format( "{0} m" , Mathf.RoundToInt( distance ).ToString() );
                }
                else
                {
                    float km = distance / 1000.0f;
                    currentWaypoint.distanceText.text = string.Format( "{0} km" , km.ToString( "0.0" ) );
                }

                // Without overrides, the label's gradient is left as it was.
                if( currentWaypoint.waypoint.usesOverrides )
                {
                    currentWaypoint.distanceText.colorGradient = currentWaypoint.waypoint.overrideVertexGradient;
                }
            }
            else
            {
                Destroy( currentWaypoint.gameObject );
                _hudWaypoints.RemoveAt( i );
            }
        }
    }
}
