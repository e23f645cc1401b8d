// Stand-in for Unity's value types and static services that the game's scripts call: Vector3,
// Quaternion, Color, Mathf, Random, Time, Input, Debug, PlayerPrefs, Application, Camera and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        // As Unity: vectors closer than 1e-5 are equal.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;

        public override int GetHashCode() => HashCode.Combine(x, y, z);
    }

    /// <summary>Holds a rotation as its Euler angles.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));

        public static Quaternion Euler(Vector3 euler)
            => new Quaternion { eulerAngles = new Vector3(Repeat(euler.x), Repeat(euler.y), Repeat(euler.z)) };

        static float Repeat(float angle) => ((angle % 360) + 360) % 360;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0, 0, 0, 0);
        public static Color white => new Color(1, 1, 1, 1);

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);

        public override bool Equals(object other) => other is Color c && this == c;

        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        // Half rounds to even, as Unity's.
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>max is included.</summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second in this stub, unlike Unity, where it is the measured
        /// time of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Input
    {
        /// <summary>
        /// Any button but 0 reads false here, while Unity reports the other mouse buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "onet");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);

        public static void Quit() => Engine.Quit();
    }

    /// <summary>Kept in a file in Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static string loaded;
        static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Prefs()
        {
            if (loaded != File)
            {
                loaded = File;
                prefs.Clear();
                if (System.IO.File.Exists(loaded))
                    foreach (var line in System.IO.File.ReadAllLines(loaded))
                        prefs[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
            }
            return prefs;
        }

        static void Save() => System.IO.File.WriteAllLines(loaded, prefs.Select(p => p.Key + "\t" + p.Value));

        internal static void Forget() => loaded = null;

        public static int GetInt(string key, int defaultValue = 0)
            => Prefs().TryGetValue(key, out var value) && int.TryParse(value, out var i) ? i : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key, string defaultValue = "")
            => Prefs().TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Prefs()[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs().Remove(key);
            Save();
        }
    }

    public class Camera : Behaviour
    {
        public float aspect;

        public static Camera main
            => GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
