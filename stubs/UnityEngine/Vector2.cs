// Stand-in for UnityEngine.Vector2
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float x;
        public float y;
        public static Vector2 right { get => new Vector2(1f, 0f); }
        public static Vector2 up { get => new Vector2(0f, 1f); }
        public static Vector2 zero { get => new Vector2(0f, 0f); }
        public float magnitude { get => (float)Math.Sqrt(x * x + y * y); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    }
}
