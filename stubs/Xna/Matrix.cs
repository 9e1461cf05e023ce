// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Matrix, row vectors, right-handed (math through System.Numerics).
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only part of XNA's Matrix is present; the 16-float constructor is private here but public in
    /// XNA.
    /// </summary>
    [Serializable]
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        internal Matrix(SN.Matrix4x4 m)
            : this(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                   m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44)
        {
        }

        internal SN.Matrix4x4 N
        {
            get
            {
                return new SN.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24,
                                        M31, M32, M33, M34, M41, M42, M43, M44);
            }
        }

        public static Matrix Identity { get { return new Matrix(SN.Matrix4x4.Identity); } }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return new Matrix(SN.Matrix4x4.CreateTranslation(position.N));
        }

        public static Matrix CreateTranslation(float x, float y, float z)
        {
            return new Matrix(SN.Matrix4x4.CreateTranslation(x, y, z));
        }

        public static Matrix CreateScale(float scale)
        {
            return new Matrix(SN.Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateScale(Vector3 scales)
        {
            return new Matrix(SN.Matrix4x4.CreateScale(scales.N));
        }

        public static Matrix CreateRotationY(float radians)
        {
            return new Matrix(SN.Matrix4x4.CreateRotationY(radians));
        }

        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return new Matrix(SN.Matrix4x4.CreateFromAxisAngle(axis.N, angle));
        }

        public static Matrix CreateFromQuaternion(Quaternion quaternion)
        {
            return new Matrix(SN.Matrix4x4.CreateFromQuaternion(quaternion.N));
        }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return new Matrix(SN.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return new Matrix(SN.Matrix4x4.CreateLookAt(cameraPosition.N, cameraTarget.N, cameraUpVector.N));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return new Matrix(SN.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix Invert(Matrix matrix)
        {
            SN.Matrix4x4 result;
            SN.Matrix4x4.Invert(matrix.N, out result);
            return new Matrix(result);
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.N * b.N); }
    }
}
