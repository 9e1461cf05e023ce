// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Quaternion (math through System.Numerics).
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        internal Quaternion(SN.Quaternion q)
            : this(q.X, q.Y, q.Z, q.W)
        {
        }

        internal SN.Quaternion N { get { return new SN.Quaternion(X, Y, Z, W); } }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return new Quaternion(SN.Quaternion.CreateFromAxisAngle(axis.N, angle));
        }

        public static Quaternion Normalize(Quaternion quaternion)
        {
            return new Quaternion(SN.Quaternion.Normalize(quaternion.N));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.N * b.N); }
    }
}
