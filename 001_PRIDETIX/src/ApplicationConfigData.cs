/*
 * Project-wide settings asset, reached as a singleton, holding feature flags, a time scale and a
 * list of per-platform entries. GetCurrentInputDevice picks the input device data. On consoles it
 * comes from the first platform entry that supports the running platform. On PC it comes from the
 * current PC input mode, which maps to the keyboard or XInput device held by GlobalReferences.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PRIDETIX.Common.Input;
using PRIDETIX.Common.Utility;

[CreateAssetMenu(fileName = "ApplicationConfig", menuName = "PRIDETIX/Singletons/Application Config", order = 0)]
public class ApplicationConfigData : ScriptableObjectSingleton<ApplicationConfigData>
{
    public bool lockCursor;

    public bool processLODMeshes;
    public bool combineMeshes;

    public bool trailerTools;

    public bool releaseMode;

    public bool forceKevin;

    public List<PlatformInfo> platforms
    {
        get
        {
            return _platforms;
        }
    }
    [SerializeField]
    private List<PlatformInfo> _platforms;

    public InputDeviceData GetCurrentInputDevice(bool leadPlayer = true)
    {
        if (Application.isConsolePlatform)
        {
            return GetCurrentPlatformDevice();
        }

        if (PCInput.currentPCInputMode == PCInput.PCInputMode.Controller1P)
        {
            return GlobalReferences.instance.xInputDevice;
        }
        else if (PCInput.currentPCInputMode == PCInput.PCInputMode.Keyboard1P)
        {
            return GlobalReferences.instance.keyboardDevice;
        }
        else if (PCInput.currentPCInputMode == PCInput.PCInputMode.Controller2P)
        {
            return GlobalReferences.instance.xInputDevice;
        }
        else if (PCInput.currentPCInputMode == PCInput.PCInputMode.Keyboard2P)
        {
            // In the two-player keyboard mode the lead player gets the keyboard and the other
            // player the XInput device. Both controller modes give the XInput device whatever
            // leadPlayer is.
            if (leadPlayer)
            {
                return GlobalReferences.instance.keyboardDevice;
            }
            else
            {
                return GlobalReferences.instance.xInputDevice;
            }
        }

        // Reached only when the PC input mode matches none of the four cases above.
        return null;
    }

    public float timeScale = 1.0f;

    public PlatformInfo currentPlatformInfo
    {
        get
        {
            // Gives null when no entry supports the running platform.
            return _platforms.FirstOrDefault(p => p.PlatformSupported(Application.platform));
        }
    }

    private InputDeviceData GetCurrentPlatformDevice()
    {
        return currentPlatformInfo._inputDevice;
    }
}
