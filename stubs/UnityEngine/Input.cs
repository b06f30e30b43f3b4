// Stand-in for Unity's input (Unity itself is not here): the host says which keys are held and where the
// pointer is pressed (SetKeys, SetPointer); the scripts read keys, their edges, axes, mouse and touches.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static Vector2? _pointer;
        static bool _pointerDown;

        /// <summary>Keys held from now on: newly held ones are down, released ones up, for the next frame.</summary>
        public static void SetKeys(params KeyCode[] held)
        {
            HashSet<KeyCode> now = new HashSet<KeyCode>(held);
            _down.UnionWith(now.Where(k => !_held.Contains(k)));
            _up.UnionWith(_held.Where(k => !now.Contains(k)));
            _held = now;
        }

        /// <summary>The pointer (mouse button 0 and one touch) pressed at a screen point, or released with null.</summary>
        public static void SetPointer(Vector2? screenPosition)
        {
            _pointerDown |= screenPosition != null && _pointer == null;
            _pointer = screenPosition;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _pointerDown = false;
        }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool anyKey { get { return _held.Count > 0 || _pointer != null; } }
        public static bool anyKeyDown { get { return _down.Count > 0 || _pointerDown; } }

        /// <summary>"Horizontal" and "Vertical" from the arrow keys.</summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
                return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical")
                return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            return 0;
        }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static bool GetMouseButton(int button) { return button == 0 && _pointer != null; }
        public static Vector3 mousePosition { get { return _pointer ?? Vector2.zero; } }

        public static Touch[] touches
        {
            get
            {
                return _pointer == null ? new Touch[0]
                    : new[] { new Touch { position = _pointer.Value, phase = _pointerDown ? TouchPhase.Began : TouchPhase.Stationary } };
            }
        }
    }
}
