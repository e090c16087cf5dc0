/*
 * A carried bucket that collects up to three color indices and animates its liquid toward them.
 * AddMixture accepts colors only while the pickup is held, and Initialize must supply the palette
 * before any color is added. Each frame, Update eases the fill level and the averaged color toward
 * targets taken from the mixture. The fill drives the shader clip value and the position and scale
 * of the liquid top.
 */
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;

public class PhibiansMM_Bucket : MonoBehaviour {

	#region Properties

	/// <summary>
	/// Color indices into the palette from Initialize, in the order they were added until
	/// MixtureSorted reorders them.
	/// </summary>
	public List<int> mixture { get; private set; } = new List<int>();

	#endregion Properties

	#region Variables

	[SerializeField] private Renderer _mesh;
	[SerializeField] private HeavyPickUp _pickup;
	[SerializeField] private Transform _liquidTop;
	[SerializeField] private Renderer _liquidTopRenderer;

	private Color[] _colors;
	private float _currentFill;
	private float _targetFill;
	private Vector3 _currentColor = Vector3.zero;
	private Vector3 _targetColor = Vector3.zero;

	#endregion Variables

	#region Methods

	public void Initialize (Color[] newColors) {
		_colors = newColors;
	}

	public void AddMixture (int colorIndex) {
		if (_pickup.holdingActor == null)
		{
			return;
		}
		if (mixture.Count < 3)
		{
			// Rejects a third copy of a color that already fills both slots. For example, [2,2]
			// plus 2 is ignored, while [2,2] plus 1 becomes [2,2,1].
			if (mixture.Count == 2 && mixture[0] == mixture[1] && mixture[0] == colorIndex)
			{
				return;
			}
			mixture.Add(colorIndex);
		}
	}

	public bool CanMix () {
		// There's only three slots available
		if (mixture.Count >= 3)
		{
			return false;
		}
		return true;
	}

	public List<int> MixtureSorted () {
		// Sorts the live list in place and returns it rather than a copy, so callers share the
		// reordered mixture.
		mixture.Sort();
		return mixture;
	}

	public bool IsHeld () {
		return _pickup.holdingActor != null;
	}

	public void ThrowBucket () {
		_pickup.SetCanThrow(true);
		// Requires the bucket to be held, because holdingActor is dereferenced directly.
		_pickup.holdingActor.GetBehaviour<Actor_HeavyPickUp>().Throw();
	}

	#endregion Methods

	#region UnityMethods

	private void Update () {

		_targetFill = ExtraMath.Map(mixture.Count, 0, 3, 0, 0.666f);
		// The fill moves by at most half a unit per second, whatever the frame rate.
		_currentFill = Mathf.MoveTowards(_currentFill, _targetFill, Time.deltaTime / 2);
		// Set clip end on the shader and move the liquid top along with it
		_mesh.material.SetFloat("_ClipEnd", _currentFill);
		_liquidTop.localPosition = new Vector3(0, ExtraMath.Map(_currentFill, 0, 0.666f, -0.988f, 0.34f), 0);
		// Below a fill of 0.23 the liquid top is scaled from the fill through Map, so it grows in
		// with the liquid; at or above 0.23 it stays at 1.03.
		if (_currentFill >= 0.23f)
		{
			_liquidTop.localScale = Vector3.one * 1.03f;
		}
		else
		{
			_liquidTop.localScale = Vector3.one * ExtraMath.Map(_currentFill, 0, 0.23f, 0, 1.03f);
		}

		// Get the colors and calculate the average, lerp the liquid color
		_targetColor = Vector3.zero;
		foreach (int colorIndex in mixture)
		{
			_targetColor += _colors[colorIndex].ToVector3();
		}
		// Guards the division so an empty mixture targets the zero vector.
		if (mixture.Count > 0)
		{
			_targetColor /= mixture.Count;
		}
		_currentColor = Vector3.MoveTowards(_currentColor, _targetColor, Time.deltaTime / 2);
		_mesh.material.SetColor("_Color", _currentColor.ToColor());
		_liquidTopRenderer.material.SetColor("_Color", _currentColor.ToColor());
	}

	#endregion UnityMethods
}
