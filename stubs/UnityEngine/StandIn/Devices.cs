// Stand-in engine control (not a Unity API): the device state that UnityEngine.Input reads. The
// host and the tests press and release keys, set axes and joysticks here; presses and releases
// take effect at the start of the next frame.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Devices
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<string> joystickNames = new List<string>();
        internal static Vector3 mousePosition;
        private static readonly List<(KeyCode key, bool press)> pending = new List<(KeyCode, bool)>();

        /// <summary>Holds the keys down from the next frame on.</summary>
        public static void Press(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                pending.Add((key, true));
            }
        }

        /// <summary>Releases the keys at the next frame.</summary>
        public static void Release(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                pending.Add((key, false));
            }
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        public static void SetJoysticks(params string[] names)
        {
            joystickNames.Clear();
            joystickNames.AddRange(names);
        }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            List<(KeyCode key, bool press)> now = new List<(KeyCode, bool)>();
            foreach ((KeyCode key, bool press) change in pending)
            {
                // a key pressed and released before the same frame is released on the frame after
                if (!change.press && down.Contains(change.key))
                {
                    now.Add(change);
                    continue;
                }
                if (change.press && held.Add(change.key))
                {
                    down.Add(change.key);
                }
                else if (!change.press && held.Remove(change.key))
                {
                    up.Add(change.key);
                }
            }
            pending.Clear();
            pending.AddRange(now);
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
            joystickNames.Clear();
            pending.Clear();
            mousePosition = default;
        }
    }
}
