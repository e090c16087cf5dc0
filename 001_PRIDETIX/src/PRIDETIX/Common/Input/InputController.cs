using UnityEngine;

namespace PRIDETIX.Common.Input
{
    /// <summary>
    /// Reads one device into an input system each frame, while that system's current device is
    /// this controller's. A disabled system is kept released instead.
    /// </summary>
    public class InputController : MonoBehaviour
    {
        [SerializeField] protected InputDeviceData _inputDevice = null;

        protected virtual InputSystem GetCurrentInputSystem()
        {
            return null;
        }

        protected virtual void Update()
        {
            InputSystem inputSystem = GetCurrentInputSystem();
            if (inputSystem == null || inputSystem.deviceIndexPair.inputDeviceData != _inputDevice)
                return;

            if (inputSystem.disabled)
                inputSystem.ReleaseAll();
            else
                UpdateInput();
        }

        protected virtual void UpdateInput()
        {
        }
    }
}
