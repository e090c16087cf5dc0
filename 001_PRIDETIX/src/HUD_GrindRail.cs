using UnityEngine;

/// <summary>
/// The hud element that displays a grapple hook and rail icon for the grind dude
/// </summary>
public class HUD_GrindRail : HUD_Element
{
	[SerializeField] private RectTransform _marker = null;
	[SerializeField] private RectTransform _canvas = null;

	Actor_RailGrind _railGrind = null;
	Actor_Conversation _conversation = null;


    /// <summary>
    /// Calls when we assign our hud to an actor, cache components etc
    /// </summary>
    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _railGrind = _currentActor.GetBehaviour<Actor_RailGrind>();
        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
    }
    

    /// <summary>
    /// Calls when we ask HUD element whether or not it can be currently displayed, return false here to forbid showing it
    /// </summary>
    public override bool CanDisplay()
    {
		if (_conversation != null && _conversation.gameplayStopped) { return false; }

        return base.CanDisplay();
    }


    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // There is no marker without a rail behaviour, while no rail is hovered, or while already
        // grinding.
        if (_railGrind == null || _railGrind.hoverRail == null || _railGrind.grinding)
        {
            _marker.gameObject.SetActive(false);
        }
        else
        {
            // The marker sits 0.25 units above the hovered point on the rail.
            Vector3 viewportPosition = _parentHud.currentCamera.WorldToViewportPoint(_railGrind.hoverPoint + Vector3.up * 0.25f);

            // Positive z means the point is in front of the camera. Points behind it would
            // otherwise map to mirrored screen positions.
            if (viewportPosition.z > 0f)
            {
                _marker.gameObject.SetActive(true);

                // Viewport 0..1 becomes an offset from the canvas centre. For example, y 0.5 gives
                // 0 on any height.
                viewportPosition.x *= _canvas.rect.width;
                viewportPosition.x -= _canvas.rect.width / 2f;

                viewportPosition.y *= _canvas.rect.height;
                viewportPosition.y -= _canvas.rect.height / 2f;

                _marker.anchoredPosition = viewportPosition;
            }
            else
            {
                _marker.gameObject.SetActive(false);
            }
        }


		_marker.gameObject.SetActive(false);
    }


}
