// Stand-in for the Unity engine (not served by NuGet): values, time, input, randomness, logging, saved ints, levels.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    }

    public static class Time {
        /// <summary>
        /// Every frame lasts exactly 0.02 s, unlike Unity, which measures deltaTime per frame.
        /// </summary>
        public static readonly float deltaTime = 0.02f;
    }

    public enum KeyCode { None, X, Z }

    // The host sets these for one frame.
    public static class Input {
        public static Vector3 mousePosition;
        public static bool mouseDown;
        public static KeyCode keyDown;
        /// <summary>
        /// Only button 0 ever reports a press, unlike Unity, where 1 and 2 are the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Random {
        static readonly System.Random source = new System.Random();
        public static int Range(int min, int max) => source.Next(min, max);
        /// <summary>
        /// max is never returned, unlike Unity, whose float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * source.NextSingle();
    }

    public static class Mathf {
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept for the life of the process.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application {
        public static void LoadLevel(string name) => Engine.requested = name;
    }
}
