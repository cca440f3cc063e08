// Stand-in for Unity's engine (UnityEngine): Input, fed by the host with the player's keys and mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>(), _held = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _nextDown = new HashSet<KeyCode>(), _nextUp = new HashSet<KeyCode>();

        static Input() => Engine.BeforeFrame += NextFrame;

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// There are always zero touches here. In Unity this reports the fingers on a touch screen.
        /// </summary>
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Stand-in only: the key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => _nextDown.Add(key);

        /// <summary>Stand-in only: the key comes up in the next frame.</summary>
        public static void Release(KeyCode key) => _nextUp.Add(key);

        private static void NextFrame()
        {
            _down.Clear();
            _up.Clear();
            foreach (var k in _nextDown)
            {
                _down.Add(k);
                _held.Add(k);
            }
            foreach (var k in _nextUp)
            {
                _up.Add(k);
                _held.Remove(k);
            }
            _nextDown.Clear();
            _nextUp.Clear();
        }
    }
}
