using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a global hud that is always active, regardless of level, and houses global things like screenshot overlays, pause icons etc
/// </summary>
public class HUD_Global : MonoBehaviour
{
	[SerializeField] private Canvas _canvas = null;
	
	/// <summary>
	/// This builds a new list from the active children on every read, so cache it rather than
	/// reading it in a loop.
	/// </summary>
	public List<HUD_Element> hudElements { get { return new List<HUD_Element>(GetComponentsInChildren<HUD_Element>()); } }


	private void Awake()
	{
		// The HUD hands itself over through initEvent, and this object then registers as its
		// global hud.
		HUD.initEvent.AddListener(AssignGlobalHud);
	}


	/// <summary>
	/// Assigns this global hud class to our base hud
	/// </summary>
	private void AssignGlobalHud(HUD hud)
	{
		hud.SetGlobalHud(this);
	}


    /// <summary>
    /// Sets this global HUD active
    /// </summary>
    public void SetActive(bool active)
    {
        _canvas.enabled = active;
    }


}
