// Stand-in of the Unity engine, not Unity's code: vectors, rotations, rects, colours and the math helpers.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float p_x, float p_y) { x = p_x; y = p_y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static float Distance(Vector2 p_a, Vector2 p_b) { return (p_a - p_b).magnitude; }

        public static Vector2 operator +(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y); }
        public static Vector2 operator -(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x - p_b.x, p_a.y - p_b.y); }
        public static Vector2 operator *(Vector2 p_a, float p_f) { return new Vector2(p_a.x * p_f, p_a.y * p_f); }
        public static implicit operator Vector2(Vector3 p_v) { return new Vector2(p_v.x, p_v.y); }
        public static implicit operator Vector3(Vector2 p_v) { return new Vector3(p_v.x, p_v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static float Distance(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).magnitude; }
        public static Vector3 Scale(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z); }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z); }
        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z); }
        public static Vector3 operator *(Vector3 p_a, float p_f) { return new Vector3(p_a.x * p_f, p_a.y * p_f, p_a.z * p_f); }
        // equal when closer than 1e-5, as in Unity
        public static bool operator ==(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 p_a, Vector3 p_b) { return !(p_a == p_b); }
        /// <summary>
        /// Here Equals applies the 1e-5 tolerance, while Unity's Equals compares the three parts
        /// exactly and only == uses the tolerance.
        /// </summary>
        public override bool Equals(object p_o) { return p_o is Vector3 && this == (Vector3)p_o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float p_x, float p_y, float p_z, float p_w) { x = p_x; y = p_y; z = p_z; w = p_w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion Inverse(Quaternion p_q) { return new Quaternion(-p_q.x, -p_q.y, -p_q.z, p_q.w); }

        public static Quaternion operator *(Quaternion p_a, Quaternion p_b)
        {
            return new Quaternion(
                p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
                p_a.w * p_b.y - p_a.x * p_b.z + p_a.y * p_b.w + p_a.z * p_b.x,
                p_a.w * p_b.z + p_a.x * p_b.y - p_a.y * p_b.x + p_a.z * p_b.w,
                p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);
        }

        // rotates the vector: q * v * q^-1
        public static Vector3 operator *(Quaternion p_q, Vector3 p_v)
        {
            Quaternion r = p_q * new Quaternion(p_v.x, p_v.y, p_v.z, 0) * Inverse(p_q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float p_x, float p_y, float p_width, float p_height) { x = p_x; y = p_y; width = p_width; height = p_height; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float p_r, float p_g, float p_b) { r = p_r; g = p_g; b = p_b; a = 1; }

        public static Color Lerp(Color p_a, Color p_b, float p_t)
        {
            float t = Mathf.Max(0, Mathf.Min(1, p_t));
            // The result's alpha is always 1 here, set by the three-part constructor, while
            // Unity's Lerp blends alpha too.
            return new Color(p_a.r + (p_b.r - p_a.r) * t, p_a.g + (p_b.g - p_a.g) * t, p_a.b + (p_b.b - p_a.b) * t);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask p_mask) { return p_mask.value; }
        public static implicit operator LayerMask(int p_value) { LayerMask m; m.value = p_value; return m; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        // 1 for zero, as in Unity
        public static float Sign(float p_f) { return p_f >= 0 ? 1 : -1; }
        public static float Abs(float p_f) { return Math.Abs(p_f); }
        public static float Min(float p_a, float p_b) { return Math.Min(p_a, p_b); }
        public static int Min(int p_a, int p_b) { return Math.Min(p_a, p_b); }
        public static float Max(float p_a, float p_b) { return Math.Max(p_a, p_b); }
        public static int Max(int p_a, int p_b) { return Math.Max(p_a, p_b); }
        public static int Clamp(int p_v, int p_min, int p_max) { return Math.Max(p_min, Math.Min(p_max, p_v)); }
        public static float Sin(float p_f) { return (float)Math.Sin(p_f); }
        public static float Cos(float p_f) { return (float)Math.Cos(p_f); }
        public static float Asin(float p_f) { return (float)Math.Asin(p_f); }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, so values lie in [0, 1) here, while Unity's Random.value can
        /// also return 1.
        /// </summary>
        public static float value { get { return (float)s_random.NextDouble(); } }
    }
}
