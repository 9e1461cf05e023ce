// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Vector3 (math through System.Numerics).
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3(float value)
        {
            X = value;
            Y = value;
            Z = value;
        }

        public Vector3(Vector2 value, float z)
        {
            X = value.X;
            Y = value.Y;
            Z = z;
        }

        internal Vector3(SN.Vector3 v)
        {
            X = v.X;
            Y = v.Y;
            Z = v.Z;
        }

        internal SN.Vector3 N { get { return new SN.Vector3(X, Y, Z); } }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 One { get { return new Vector3(1f); } }
        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }

        public float LengthSquared()
        {
            return N.LengthSquared();
        }

        public static Vector3 Normalize(Vector3 value)
        {
            return new Vector3(SN.Vector3.Normalize(value.N));
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return SN.Vector3.Dot(a.N, b.N);
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(SN.Vector3.Cross(a.N, b.N));
        }

        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            return new Vector3(SN.Vector3.Transform(position.N, matrix.N));
        }

        public static Vector3 TransformNormal(Vector3 normal, Matrix matrix)
        {
            return new Vector3(SN.Vector3.TransformNormal(normal.N, matrix.N));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        /// <summary>
        /// GetHashCode here uses HashCode.Combine, whose values change from one process run to the
        /// next. XNA's Vector3 adds the components' hash codes instead.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }
}
