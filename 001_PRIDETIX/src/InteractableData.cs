/*
 * An asset, created from the asset menu, that holds an interactable's action name, sprite and
 * animation type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InteractableData", menuName = "PRIDETIX/Interactable", order = 0)]
public class InteractableData : ScriptableObject
{
	public enum AnimationType
	{
		None,
		Press,
		Grab
	}

	public string actionName = default;
	public Sprite sprite = default;
	public AnimationType animationType = default;
}
