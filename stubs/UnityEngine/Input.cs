// Stand-in for UnityEngine.Input and Touch (Unity engine absent): no device; keys pressed only through SimulateKeyDown.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, no device is read: touchCount is always 0, the mouse stays at zero, and keys
    /// come only from SimulateKeyDown.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => 0;

        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        public static void SimulateKeyDown(KeyCode key) => _pending.Add(key);

        internal static void BeginFrame()
        {
            _down.Clear();
            _down.UnionWith(_pending);
            _pending.Clear();
        }

        internal static void Clear()
        {
            _pending.Clear();
            _down.Clear();
        }
    }
}
