using System.Collections.Generic;
using PRIDETIX.Common.Input;
using UnityEngine;

/// <summary>
/// One entry of the application config: the runtime platforms it covers and the input device
/// used on them.
/// </summary>
[System.Serializable]
public class PlatformInfo
{
    [SerializeField] private List<RuntimePlatform> _runtimePlatforms = new List<RuntimePlatform>();

    public InputDeviceData _inputDevice;

    public bool PlatformSupported(RuntimePlatform platform)
    {
        return _runtimePlatforms.Contains(platform);
    }
}
