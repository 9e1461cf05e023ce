// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): BoundingSphere and Ray.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public BoundingSphere Transform(Matrix matrix)
        {
            float sx = matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13;
            float sy = matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23;
            float sz = matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33;
            float scale = (float)Math.Sqrt(Math.Max(sx, Math.Max(sy, sz)));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * scale);
        }

        /// <summary>
        /// This stub divides by Direction's squared length, so a non-unit Direction gives the ray
        /// parameter. XNA's method assumes a unit Direction.
        /// </summary>
        public float? Intersects(Ray ray)
        {
            Vector3 toCenter = Center - ray.Position;
            float r2 = Radius * Radius;
            float d2 = toCenter.LengthSquared();
            if (d2 <= r2)
                return 0f;
            float dirLength2 = ray.Direction.LengthSquared();
            float along = Vector3.Dot(toCenter, ray.Direction) / dirLength2;
            if (along < 0f)
                return null;
            float miss2 = d2 - along * along * dirLength2;
            if (miss2 > r2)
                return null;
            float back = (float)Math.Sqrt((r2 - miss2) / dirLength2);
            return along - back;
        }
    }

    [Serializable]
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }
    }
}
