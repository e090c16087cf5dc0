using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hud element that houses a grapple cursor, to let the player know where they're aiming their grapple
/// </summary>
public class HUD_Grappling : HUD_Element
{
	[SerializeField] private RectTransform _marker = null;
	[SerializeField] private RectTransform _canvas = null;
	[SerializeField] private Image _markerImage = null;
	[SerializeField] private Sprite _inactiveSprite = null;
	[SerializeField] private Sprite _activeSprite = null;

	Actor_Grapple _grapple = null;
	Actor_Conversation _conversation = null;
	float _spriteRotation = 0f;


    /// <summary>
    /// Calls when we assign our hud to an actor, cache components etc
    /// </summary>
    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        // Either behaviour may be missing on the actor. _conversation is null-checked before use.
        _grapple = _currentActor.GetBehaviour<Actor_Grapple>();
        _conversation = _currentActor.GetBehaviour<Actor_Conversation>();
    }


	/// <summary>
	/// Adds a random 60 to 300 degree turn per call.
	/// </summary>
	private void SpinSprite()
	{
		_spriteRotation += Random.Range(60f, 300f);
		// Wrapping keeps the angle within 0..360 instead of growing with every spin.
		_spriteRotation = Mathf.Repeat(_spriteRotation, 360f);
		_marker.localRotation = Quaternion.Euler(0f, 0f, _spriteRotation);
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


    /// <summary>
    /// Calls every frame by Unity's Update
    /// </summary>
    protected override void Update()
    {
        base.Update();

		_marker.gameObject.SetActive(false);
    }


}
