/*
 * Toggles platforms one at a time with a delay between each. Hiding also fires every hit event at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class Miniboss_LevelController : MonoBehaviour
{
	[SerializeField] private List<GameObject> _levelObjects = null;
	[SerializeField] private float _waitTimePerPlatform = 0f;
	[SerializeField] private List<GameEventTrigger> _hitEvents = null;

	public void HidePlatforms()
    {
		StartCoroutine(TogglePlatforms(false));
		_hitEvents.ForEach(e => e.Trigger(true));
	}

	public void ShowPlatforms()
	{
		StartCoroutine(TogglePlatforms(true));
	}

	private IEnumerator TogglePlatforms(bool state)
	{
		for(int i = 0; i < _levelObjects.Count; i++)
        {
			_levelObjects[i].SetActive(state);
			// The delay follows each toggle, so 5 platforms at 0.5 s finish changing after 2 s.
			yield return new WaitForSeconds(_waitTimePerPlatform);
        }
    }
}
