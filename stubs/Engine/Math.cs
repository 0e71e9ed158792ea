// Stand-in for the game engine's math types, with the engine's meaning: only what src/ calls.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new(0, 0, 0);
        internal float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        /// <summary>
        /// A zero vector yields NaN components here, whereas Unity's normalized returns the zero
        /// vector when the length is tiny.
        /// </summary>
        internal Vector3 normalized => this * (1 / magnitude);

        /// <summary>Turns a toward b by t of the angle between them while the length goes linearly.</summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float la = a.magnitude, lb = b.magnitude;
            if (la < 1e-6f || lb < 1e-6f) return a + (b - a) * t;
            Vector3 ua = a.normalized, ub = b.normalized;
            float dot = Math.Clamp(ua.x * ub.x + ua.y * ub.y + ua.z * ub.z, -1, 1), angle = MathF.Acos(dot) * t;
            var side = ub - ua * dot;
            var direction = side.magnitude < 1e-6f ? ua : ua * MathF.Cos(angle) + side.normalized * MathF.Sin(angle);
            return direction * (la + (lb - la) * t);
        }

        /// <summary>
        /// Trailing zeros are dropped here, giving (0, 3, -8) rather than the fixed decimal places
        /// Unity prints.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new(0, 0, 0, 1);
        static N.Quaternion ToNumerics(Quaternion q) => new(q.x, q.y, q.z, q.w);
        static Quaternion FromNumerics(N.Quaternion q) => new(q.X, q.Y, q.Z, q.W);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), ToNumerics(q));
            return new Vector3(r.X, r.Y, r.Z);
        }

        /// <summary>The rotation whose forward is the given direction; a zero direction gives identity.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            if (forward.magnitude < 1e-6f) return identity;
            var f = forward.normalized;
            var r = Vector3.Cross(upwards, f).normalized;
            var u = Vector3.Cross(f, r);
            return FromNumerics(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => FromNumerics(N.Quaternion.Lerp(ToNumerics(a), ToNumerics(b), Mathf.Clamp01(t)));

        public static float Angle(Quaternion a, Quaternion b) =>
            MathF.Acos(MathF.Min(MathF.Abs(N.Quaternion.Dot(ToNumerics(a), ToNumerics(b))), 1)) * 2 * 180 / MathF.PI;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public bool Contains(Vector3 p) =>
            MathF.Abs(p.x - center.x) <= size.x / 2 && MathF.Abs(p.y - center.y) <= size.y / 2 && MathF.Abs(p.z - center.z) <= size.z / 2;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new(0, 0, 0, 1);
        public static Color white => new(1, 1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => MathF.Abs(f);
        internal static float Clamp01(float f) => Math.Clamp(f, 0, 1);
    }

    public static class Random
    {
        static readonly System.Random generator = new();

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

        /// <summary>The upper end excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }
}
