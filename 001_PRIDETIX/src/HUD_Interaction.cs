using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The heads up element that displays a marker telling the player they're looking at an interactable in the world
/// </summary>
public class HUD_Interaction : HUD_Element
{
	[SerializeField] private RectTransform _marker = null;
	[SerializeField] private RectTransform _canvas = null;

	Actor_Interaction _interaction = null;
	Actor_Conversation _conversation = null;


    /// <summary>
    /// Calls when we assign our hud to an actor, cache components etc
    /// </summary>
    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _interaction = _currentActor.GetBehaviour<Actor_Interaction>();
        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
    }
    

    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // hoverInteractable is only read once CanInteract returns true.
        if (_interaction == null || _interaction.CanInteract() == false)
        {
            _marker.gameObject.SetActive(false);
        }
        else
        {
			// uiOffset is in the interactable's local space. TransformPoint applies its position,
			// rotation and scale.
			Vector3 screenPosition = _parentHud.currentCamera.WorldToViewportPoint(_interaction.hoverInteractable.transform.TransformPoint(_interaction.hoverInteractable.uiOffset));

            // Only points in front of the camera are shown.
            if (screenPosition.z > 0f)
            {
				// The sprite is taken from the hovered interactable's data each frame, so one
				// marker serves every kind of interactable.
				_marker.GetComponent<Image>().sprite = _interaction.hoverInteractable.interactableData.sprite;
				_marker.gameObject.SetActive(true);

				// Viewport 0..1 becomes an offset from the canvas centre. For example, x 1 on a
				// 1000 wide canvas gives 500.
				screenPosition.x *= _canvas.rect.width;
				screenPosition.x -= _canvas.rect.width / 2f;

				screenPosition.y *= _canvas.rect.height;
				screenPosition.y -= _canvas.rect.height / 2f;

				_marker.anchoredPosition = screenPosition;
            }
            else
            {
                _marker.gameObject.SetActive(false);
            }
        }


		_marker.gameObject.SetActive(false);
    }


    /// <summary>
    /// Calls when we ask HUD element whether or not it can be currently displayed, return false here to forbid showing it
    /// </summary>
    public override bool CanDisplay()
    {
		// Hidden while a conversation has stopped gameplay.
		if (_conversation != null && _conversation.gameplayStopped) { return false; }

        return base.CanDisplay();
    }


}
