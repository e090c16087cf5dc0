/*
 * HUD marker that tracks the ground-slam behaviour's hovered slammable by projecting its world
 * position into the viewport and then onto the canvas. It is hidden when there is no behaviour, no
 * target, or the target is behind the camera.
 */
using UnityEngine;

public class HUD_GroundSlam : HUD_Element
{
	[SerializeField] private RectTransform _marker = null;
	[SerializeField] private RectTransform _canvas = null;

	private Actor_GroundSlam _groundSlam = null;

	public override void AssignActorBehaviours()
	{
		base.AssignActorBehaviours();
		_groundSlam = _currentActor.GetBehaviour<Actor_GroundSlam>();
	}

	protected override void Update()
	{
		base.Update();

		if (_groundSlam == null || _groundSlam.hoverSlammable == null)
		{
			_marker.gameObject.SetActive(false);
		}
		else
		{
			Vector3 screenPos = _parentHud.currentCamera.WorldToViewportPoint(_groundSlam.hoverSlammable.transform.position);
			// Viewport z is depth along the camera's forward axis, so zero or less means the
			// target is behind the camera and the marker is hidden.
			if(screenPos.z > 0.0f)
            {
				_marker.gameObject.SetActive(true);

				// Viewport x in 0..1 is scaled to canvas width and shifted to a centre origin. On
				// a 1000-wide canvas, x 0.95 becomes 450 and is clamped to 400 (40% of the width),
				// which keeps the marker inside the edge.
				screenPos.x *= _canvas.rect.width;
				screenPos.x -= _canvas.rect.width / 2.0f;
				float lockX = _canvas.rect.width * 0.4f;
				screenPos.x = Mathf.Clamp(screenPos.x, -lockX, lockX);

				screenPos.y *= _canvas.rect.height;
				screenPos.y -= _canvas.rect.height / 2.0f;
				float lockY = _canvas.rect.height * 0.4f;
				screenPos.y = Mathf.Clamp(screenPos.y, -lockY, lockY);

				_marker.anchoredPosition = screenPos;
			}
            else
            {
				_marker.gameObject.SetActive(false);
			}
        }
    }
}
