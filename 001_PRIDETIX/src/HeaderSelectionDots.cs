/*
 * Wiggles a set of header dots around their starting positions with Perlin noise and keeps
 * connector graphics stretched between pairs of dots.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class HeaderSelectionDots : MonoBehaviour
{
	[SerializeField]
	private List<Transform> _dotTransforms;

	[SerializeField]
	private float _wiggleSpeed;
	[SerializeField]
	private float _wigglePower;

	[SerializeField]
	private List<DotConnection> _dotConnections;

	private List<Vector3> _startingPositions = new List<Vector3>();

	private Perlin _perlin = new Perlin();

	private void Start()
	{
		for (int i = 0; i < _dotTransforms.Count; i++)
		{
			// These start positions are the anchors the noise offsets from; dots are matched to
			// them by index.
			_startingPositions.Add(_dotTransforms[i].localPosition);
		}
	}

	private void Update()
	{
		for (int i = 0; i < _dotTransforms.Count; i++)
		{
			// Unscaled time keeps the wiggle going while game time is frozen; i × 13 shifts each
			// dot's noise, and 23.6745 makes the y sample differ from the x sample.
			_dotTransforms[i].localPosition = _startingPositions[i] + new Vector3(
				_perlin.Noise((Time.unscaledTime * _wiggleSpeed) + (i * 13)),
				_perlin.Noise((Time.unscaledTime * _wiggleSpeed) + 23.6745f + (i * 13)),
			0) * _wigglePower;
		}

		for (int i = 0; i < _dotConnections.Count; i++)
		{
			_dotConnections[i].UpdatePosition();
		}
	}

	[System.Serializable]
	public class DotConnection
	{
		public RectTransform connectionTransform;
		public RectTransform dot1;
		public RectTransform dot2;

		public void UpdatePosition()
		{
			connectionTransform.localPosition = dot1.localPosition;
			// The angle is taken from world positions, while placement and length use local
			// positions; the x scale is set to the distance between the dots.
			connectionTransform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dot2.position.y - dot1.position.y, dot2.position.x - dot1.position.x) * Mathf.Rad2Deg);
			connectionTransform.localScale = new Vector3(
				Vector3.Distance(dot1.localPosition, dot2.localPosition),
				1,
				1);
		}
	}
}
