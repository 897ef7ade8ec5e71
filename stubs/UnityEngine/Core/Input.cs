// Stand-in for the Unity engine (plain): reads the device state that the host or a test sets
// through UnityEngine.StandIn.Devices for the next frame. Nothing is pressed otherwise.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Devices.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Devices.down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => Devices.up.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool anyKey => Devices.held.Count > 0;

        public static bool anyKeyDown => Devices.down.Count > 0;

        public static float GetAxisRaw(string axisName) => Devices.axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static Vector3 mousePosition => Devices.mousePosition;

        public static string[] GetJoystickNames() => Devices.joystickNames.ToArray();
    }
}
