using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUD_ExtraControlElement : MonoBehaviour
{
	[SerializeField] private Image _icon = null;
	[SerializeField] private TextMeshProUGUI _text = null;


    public void Populate(Sprite sprite, string text)
    {
        _icon.sprite = sprite;
        _text.text = text;
    }


}


/// <summary>
/// The hud element responsible for extra controls on some section of the game
/// </summary>
public class HUD_ExtraControls : HUD_Element
{
	[SerializeField] private Transform _controlsParent = null;
	[SerializeField] private GameObject _controlElementPrefab = null;

	List<GameObject> _controlElements = new List<GameObject>();


    /// <summary>
    /// Adds a control to this extra controls list
    /// </summary>
    public void AddControl(Sprite sprite, string text)
    {
		// The prefab must carry HUD_ExtraControlElement, or the Populate call below throws.
		GameObject newControl = Instantiate(_controlElementPrefab, _controlsParent);

		_controlElements.Add(newControl);
		newControl.GetComponent<HUD_ExtraControlElement>().Populate(sprite, text);
    }


    /// <summary>
    /// Clear controls
    /// </summary>
    public void ClearControls()
    {
        // Destroy is deferred to the end of the frame, so cleared elements may still render this
        // frame. The list itself is emptied at once.
        foreach (var control in _controlElements)
        {
			Destroy(control);
        }

		_controlElements.Clear();
    }


}
