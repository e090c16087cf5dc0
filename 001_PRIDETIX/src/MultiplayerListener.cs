/*
 * Each frame refreshes the menu input's device from the app config and begins multiplayer when
 * pause is pressed down.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class MultiplayerListener : MonoBehaviour
{
	[SerializeField] private InputSystem_Menu _inputSystem = null;

	private void Update()
	{
		_inputSystem.deviceIndexPair.inputDeviceData = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice();

		if (_inputSystem.pause.onDown)
		{
			Multiplayer.BeginMultiplayer();
		}
	}
}
