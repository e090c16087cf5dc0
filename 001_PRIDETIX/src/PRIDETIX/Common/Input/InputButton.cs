using System;

namespace PRIDETIX.Common.Input
{
    /// <summary>
    /// A button fed once a frame by an input controller: down while held, onDown on the update that
    /// pressed it, onUp on the update that released it.
    /// </summary>
    [Serializable]
    public class InputButton
    {
        public bool down { get; private set; }
        public bool up { get { return !down; } }
        public bool onDown { get; private set; }
        public bool onUp { get; private set; }

        public void UpdateButton(bool pressed)
        {
            onDown = pressed && !down;
            onUp = !pressed && down;
            down = pressed;
        }
    }
}
