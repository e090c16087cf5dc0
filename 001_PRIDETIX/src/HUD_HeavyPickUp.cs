using UnityEngine;

/// <summary>
/// Represents a hud element that tells the player the location of a heavy pickup, if applicable
/// </summary>
public class HUD_HeavyPickUp : HUD_Element
{
	[SerializeField] private RectTransform _marker = null;
	[SerializeField] private RectTransform _canvas = null;

	Actor_HeavyPickUp _heavyPickUp = null;
	Actor_Conversation _conversation = null;


    /// <summary>
    /// Calls when we assign our hud to an actor, cache components etc
    /// </summary>
    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _heavyPickUp = _currentActor.GetBehaviour<Actor_HeavyPickUp>();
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

        // There is no marker when nothing is hovered, or while a pickup is already being carried.
        if (_heavyPickUp == null || _heavyPickUp.hoverPickUp == null || _heavyPickUp.currentPickup != null)
        {
            _marker.gameObject.SetActive(false);
        }
        else
        {
            // The marker sits 1 unit above the hovered pickup's origin.
            Vector3 viewportPosition = _parentHud.currentCamera.WorldToViewportPoint(_heavyPickUp.hoverPickUp.transform.position + Vector3.up * 1f);

            // Only points in front of the camera are shown.
            if (viewportPosition.z > 0f)
            {
                _marker.gameObject.SetActive(true);

                // For example, x 0.25 on a 1920 wide canvas gives 480 - 960 = -480, left of
                // centre.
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
