// Stand-in for Unity: Time, Input, Cursor, Application, AudioListener, Debug and Random.
// Time and input are the state that EngineHost sets for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { Space, Q, E, A, D, Z, C, R, N, Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        internal static bool mouseDown;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);

        // Only the left button (0) is fed by the host
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        // Recorded for the host, which ends the run
        public static void Quit()
        {
            EngineHost.quitRequested = true;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// Only this int form exists in the stub, with max excluded as in Unity. Unity also has a
        /// float Range, whose max is inclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}
