/*
 * Defines the per-vertex layout for particles: a position, a texture coordinate, a packed color
 * and a four-float extras vector whose Y, Z and W hold sprite width, height and alpha.
 * VertexElements and SizeInBytes describe that layout to the graphics device, so the field order
 * here must match their offsets.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace myChristmas
{
    /// <summary>
    /// Custom vertex structure stores the unique fields for each
    /// vertex used in our particle system.
    /// </summary>
    public struct ParticleVertex
    {
        /// <summary>
        /// The field order gives byte offsets of 0, 12, 20 and 24, which VertexElements mirrors;
        /// reordering the fields would break that layout.
        /// </summary>
        Vector3 position;
        Vector2 textureCoordinate;
        Color color;
        Vector4 extras;

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 TextureCoordinate
        {
            get { return textureCoordinate; }
            set { textureCoordinate = value; }
        }

        /// <summary>
        /// Exposes the whole extras vector, including X, which no named property covers.
        /// </summary>
        public Vector4 Data
        {
            get { return extras; }
            set { extras = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public float SpriteSizeX
        {
            get { return extras.Y; }
            set { extras.Y = value; }
        }

        public float SpriteSizeY
        {
            get { return extras.Z; }
            set { extras.Z = value; }
        }

        public float AlphaValue
        {
            get { return extras.W; }
            set { extras.W = value; }
        }


        public ParticleVertex(Vector3 Position,
                              Vector2 TextureCoordinate,
                              Vector2 XYScale,
                              Color Color)
        {
            position = Position;
            textureCoordinate = TextureCoordinate;
            // The sprite width and height take XYScale; X and alpha start at 1.
            extras = new Vector4(1, XYScale.X, XYScale.Y, 1);
            color = Color;
        }


        /// <summary>
        /// Offsets are in bytes from the start of the vertex, and the color takes 4 bytes, the same
        /// as one float. The extras vector reaches the shader as a second position with usage index
        /// 1.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3,
                VertexElementMethod.Default, VertexElementUsage.Position, 0),

            new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Vector2,
                VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),

            new VertexElement(0, sizeof(float) * 5, VertexElementFormat.Color,
                VertexElementMethod.Default, VertexElementUsage.Color, 0),

            new VertexElement(0, sizeof(float) * 6, VertexElementFormat.Vector4,
                VertexElementMethod.Default, VertexElementUsage.Position, 1),
        };


        /// <summary>
        /// Matches the 40-byte stride: 12 + 8 + 4 + 16.
        /// </summary>
        public static int SizeInBytes = sizeof(float) * 10; // 3 + 2 + 1 + 4
    }
}
