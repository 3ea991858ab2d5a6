// Stand-in for Unity: math types, Debug, JsonUtility and the serialization attributes.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);

        /// <summary>
        /// Gradient noise in 0..1: a hashed slope at each whole number, blended with a smooth fade.
        /// </summary>
        public static float PerlinNoise1D(float x)
        {
            var i = (int)MathF.Floor(x);
            var f = x - i;
            var fade = f * f * f * (f * (f * 6 - 15) + 10);
            return Math.Clamp(0.5f + Lerp(Slope(i) * f, Slope(i + 1) * (f - 1), fade), 0f, 1f);
        }

        private static float Slope(int i)
        {
            var h = (uint)i * 2654435761u;
            h = (h ^ (h >> 15)) * 2246822519u;
            return (h >> 16) / 32767.5f - 1f;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public float sqrMagnitude => x * x + y * y;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, with "Error: " in front for errors, where Unity writes
        /// them to its console and log.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine($"Error: {message}");
    }

    /// <summary>
    /// Handed on to System.Text.Json over public fields; a key missing from the JSON leaves the
    /// field's default.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields adds public fields, but private [SerializeField] fields are skipped and
        /// public properties are written, unlike Unity's JsonUtility, which writes those private
        /// fields and skips properties.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions() { IncludeFields = true };
        private static readonly JsonSerializerOptions indented = new JsonSerializerOptions() { IncludeFields = true, WriteIndented = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? indented : options);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
