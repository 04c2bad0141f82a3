// Stand-in for the Unity engine: vectors, rectangles and the math the scripts call. Not the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The record compares with exact equality, unlike Unity's Vector2, whose == treats nearly
    /// equal vectors as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 one => new(1, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public record struct Vector2Int(int x, int y)
    {
        public static Vector2Int operator -(Vector2Int a, Vector2Int b) => new(a.x - b.x, a.y - b.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>
    /// Only the angle about z is kept: the UI turns in its own plane.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Holds the angle about z in degrees, not a quaternion component as Unity's z is.
        /// </summary>
        internal float z;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { z = (z % 360 + 360) % 360 };
        }
    }

    public record struct Rect(float x, float y, float width, float height)
    {
        internal bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Random
    {
        private static readonly System.Random _random = new();

        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
    }
}
