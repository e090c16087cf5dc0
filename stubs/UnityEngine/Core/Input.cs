// Stand-in for UnityEngine.Input (outside code: Unity engine). The host sets key and axis state with
// SetKey and SetAxis, the stand-in's own calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keyboard, mouse and axis state of the current frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>
        /// The setter is private and only Reset writes it, so the value stays at zero here, while
        /// Unity reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }

        /// <summary>Stand-in only: presses or releases a key (mouse buttons are Mouse0..Mouse6).</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && _held.Add(key)) _down.Add(key);
            if (!held && _held.Remove(key)) _up.Add(key);
        }
        /// <summary>Stand-in only: sets a named axis ("Horizontal", "Mouse X"...).</summary>
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        internal static void Reset() { _held.Clear(); _down.Clear(); _up.Clear(); _axes.Clear(); mousePosition = Vector3.zero; }
        internal static void EndFrame() { _down.Clear(); _up.Clear(); }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        /// <summary>A set axis wins; else "Horizontal" and "Vertical" follow the keys of Unity's default input
        /// manager (A/D and the arrows, W/S and the arrows), unsmoothed.</summary>
        public static float GetAxis(string axisName)
        {
            if (_axes.TryGetValue(axisName, out float v) && v != 0f) return v;
            if (axisName == "Horizontal") return KeyAxis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical") return KeyAxis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
            // An unknown axis name gives 0 here, while Unity throws an ArgumentException.
            return 0f;
        }
        private static float KeyAxis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
        {
            return (GetKey(plus) || GetKey(plus2) ? 1f : 0f) - (GetKey(minus) || GetKey(minus2) ? 1f : 0f);
        }
        /// <summary>
        /// Every axis is cut to its sign here, so "Mouse X" set to 0.3 gives 1, while Unity's raw
        /// mouse axes are not reduced to -1, 0 or 1.
        /// </summary>
        public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
        JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15
    }
}
