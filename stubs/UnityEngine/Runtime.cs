// A plain stand-in for the Unity engine: time, input, cursor, quitting and the log, fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>One fixed step in every phase of a frame.</summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode
    {
        E,
        R,
        Escape
    }

    /// <summary>Axes hold what the host set; a key is down only in the frame the host pressed it.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        /// <summary>Tells the host to stop.</summary>
        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
