using UnityEngine;
public class FollowFinger : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButton (0) || Input.touchCount > 0)
		{
			Vector3 fingerPos = Input.mousePosition;
			// At z = 0 a perspective camera maps every point to its own position.
			fingerPos.z = 0.01f; // In case of perspective
			Vector3 worldPos = Camera.main.ScreenToWorldPoint (fingerPos);
			Vector3 pos = transform.position;
			// Only x follows the pointer; y and z keep their current values.
			pos.x = worldPos.x;
			transform.position = pos;
		}
	}
}
