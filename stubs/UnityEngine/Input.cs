// A plain stand-in for the Unity engine, not Unity's code: input that the host holds. An axis keeps
// its value until the host changes it; a pressed button, key or mouse button is down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>Buttons, keys and "mouse0" / "mouse1" pressed for the next frame.</summary>
        public static readonly HashSet<string> pressed = new HashSet<string>();
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());

        public static bool GetMouseButtonDown(int button) => pressed.Contains("mouse" + button);
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
