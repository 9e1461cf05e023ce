// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Color (byte R, G, B, A).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(byte r, byte g, byte b, byte a)
            : this()
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public Color(Vector3 vector)
            : this(vector.X, vector.Y, vector.Z, 1f)
        {
        }

        public Color(Vector4 vector)
            : this(vector.X, vector.Y, vector.Z, vector.W)
        {
        }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);
        }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            return new Color(Vector4.Lerp(value1.ToVector4(), value2.ToVector4(), amount));
        }

        /// <summary>
        /// This stub holds only a few of the named colors XNA offers.
        /// </summary>
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color BurlyWood { get { return new Color(222, 184, 135); } }
        public static Color Gold { get { return new Color(255, 215, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color Lime { get { return new Color(0, 255, 0); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return HashCode.Combine(R, G, B, A); }
        public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }
    }
}
