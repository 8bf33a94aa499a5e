// Stand-in for Unity's Input (UnityEngine): every key up unless the host presses it (SetKey); pointer and device orientation settable.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    /// <summary>
    /// Holds only some of Unity's key codes, each with the same number Unity gives it.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        private static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        // Stand-in: where the pointer is, in screen pixels.
        public static Vector3 mousePosition { get; set; }

        // Stand-in: settable; a desktop reports Unknown.
        public static DeviceOrientation deviceOrientation { get; set; }

        #region Stand-in API: the host presses and releases
        public static void SetKey(KeyCode _key, bool _pressed)
        {
            if (_pressed && s_held.Add(_key))
            {
                s_down.Add(_key);
            }
            else if (!_pressed && s_held.Remove(_key))
            {
                s_up.Add(_key);
            }
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
        }

        internal static void Clear()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
        }
        #endregion

        public static bool GetKey(KeyCode _key)
        {
            return s_held.Contains(_key);
        }

        public static bool GetKeyDown(KeyCode _key)
        {
            return s_down.Contains(_key);
        }

        public static bool GetKeyUp(KeyCode _key)
        {
            return s_up.Contains(_key);
        }

        public static bool anyKey
        {
            get { return s_held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_down.Count > 0; }
        }

        // Buttons of the default input settings.
        private static KeyCode ButtonKey(string _name)
        {
            switch (_name)
            {
                case "Cancel":
                    return KeyCode.Escape;
                case "Submit":
                    return KeyCode.Return;
                case "Jump":
                    return KeyCode.Space;
                case "Fire1":
                    return KeyCode.Mouse0;
                default:
                    return KeyCode.None;
            }
        }

        /// <summary>
        /// An unknown button name maps to None and gives false here, whereas Unity throws for a
        /// button that is not set up in the input settings. Each button here is also bound to a
        /// single key, so Fire1 answers only to Mouse0 and not to left Ctrl.
        /// </summary>
        public static bool GetButtonDown(string _buttonName)
        {
            return GetKeyDown(ButtonKey(_buttonName));
        }

    }
}
