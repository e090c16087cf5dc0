using System;

namespace PRIDETIX.Common.Input
{
    /// <summary>
    /// The device an input system reads and, for devices that come in several, which one.
    /// </summary>
    [Serializable]
    public class InputDeviceIndexPair
    {
        public InputDeviceData inputDeviceData;
        public int index;
    }
}
