using System.Reflection;
using UnityEngine;

namespace PRIDETIX.Common.Input
{
    /// <summary>
    /// The buttons and axes one player or menu reads, fed by whichever InputController matches the
    /// current device. Disabling it releases everything at once and keeps it released.
    /// </summary>
    public class InputSystem : MonoBehaviour
    {
        public InputDeviceIndexPair deviceIndexPair = new InputDeviceIndexPair();

        private bool _disabled;

        public bool disabled
        {
            get { return _disabled; }
            set
            {
                _disabled = value;
                if (value)
                    ReleaseAll();
            }
        }

        /// <summary>
        /// Every button is released and every axis zeroed.
        /// </summary>
        public void ReleaseAll()
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = field.GetValue(this);
                if (value is InputButton button)
                    button.UpdateButton(false);
                else if (value is InputAxis axis)
                    axis.axisRaw = Vector2.zero;
                else if (field.FieldType == typeof(Vector2))
                    field.SetValue(this, Vector2.zero);
            }
        }
    }
}
