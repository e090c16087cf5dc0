using System;
using System.Collections.Generic;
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
        [Serializable]
        public class ButtonIcon
        {
            public string id;
            public Sprite icon;
        }

        [SerializeField] private List<ButtonIcon> _buttonIcons;

        /// <summary>
        /// The icon this device shows for a control such as "Character.Interact"; null if it has
        /// none.
        /// </summary>
        public Sprite GetDeviceButtonIcon(string id)
        {
            ButtonIcon buttonIcon = _buttonIcons.Find(b => b.id == id);
            return buttonIcon != null ? buttonIcon.icon : null;
        }

        /// <summary>The button sprites that text shows for this device.</summary>
        public TMPro.TMP_SpriteAsset tmpSpriteAsset;
    }
}
