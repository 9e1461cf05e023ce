// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): the render-state and format enumerations the game uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6 }

    public enum CullMode { None = 1, CullCounterClockwiseFace = 3 }

    /// <summary>
    /// Declares only None; XNA also has AlphaBlend and Additive.
    /// </summary>
    public enum SpriteBlendMode { None }

    public enum SpriteSortMode { Deferred, Immediate }

    public enum SaveStateMode { None }

    [Flags]
    public enum SpriteEffects { None = 0 }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }

    public enum SurfaceFormat { Color = 1, Single = 7 }

    public enum MultiSampleType { None = 0, FourSamples = 4 }

    [Flags]
    public enum BufferUsage { WriteOnly = 8 }

    public enum PrimitiveType { PointList = 1, TriangleList = 4 }

    public enum VertexElementFormat { Vector2 = 1, Vector3, Vector4, Color }

    public enum VertexElementMethod { Default }

    public enum VertexElementUsage { Position = 0, TextureCoordinate = 5, Color = 10 }

    public enum TextureAddressMode { Wrap = 1 }
}
