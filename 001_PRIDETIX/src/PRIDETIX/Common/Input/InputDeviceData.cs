using UnityEngine;

namespace PRIDETIX.Common.Input
{
    /// <summary>
    /// One kind of input device (keyboard, a console pad...). Input controllers feed an input
    /// system only while the system's device is theirs; menus compare it to pick help pages.
    /// </summary>
    [CreateAssetMenu(fileName = "InputDevice", menuName = "PRIDETIX/Input Device", order = 0)]
    public class InputDeviceData : ScriptableObject
    {
        /// <summary>The button sprites that text shows for this device.</summary>
        public TMPro.TMP_SpriteAsset tmpSpriteAsset;
    }
}
