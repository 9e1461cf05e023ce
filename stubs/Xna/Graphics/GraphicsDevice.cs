// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): a device that accepts every call, draws nothing and keeps its state.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public abstract class GraphicsResource : IDisposable
    {
        public string Name { get; set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }

        /// <summary>
        /// Frees and records nothing; XNA's resources also expose IsDisposed, which this stub
        /// lacks.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector3 v = new Vector3((source.X - X) / Width * 2f - 1f, 1f - (source.Y - Y) / Height * 2f,
                (source.Z - MinDepth) / (MaxDepth - MinDepth));
            return Transform(v, Matrix.Invert(world * view * projection));
        }

        static Vector3 Transform(Vector3 p, Matrix m)
        {
            float w = p.X * m.M14 + p.Y * m.M24 + p.Z * m.M34 + m.M44;
            return new Vector3((p.X * m.M11 + p.Y * m.M21 + p.Z * m.M31 + m.M41) / w,
                (p.X * m.M12 + p.Y * m.M22 + p.Z * m.M32 + m.M42) / w,
                (p.X * m.M13 + p.Y * m.M23 + p.Z * m.M33 + m.M43) / w);
        }
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public bool AlphaTestEnable { get; set; }
        public CullMode CullMode { get; set; } = CullMode.CullCounterClockwiseFace;
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public float PointSize { get; set; } = 1f;
        public bool PointSpriteEnable { get; set; }
    }

    public class SamplerState
    {
        public TextureAddressMode AddressU { get; set; } = TextureAddressMode.Wrap;
        public TextureAddressMode AddressV { get; set; } = TextureAddressMode.Wrap;
    }

    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] states = new SamplerState[16];

        public SamplerState this[int index]
        {
            get { return states[index] ?? (states[index] = new SamplerState()); }
        }
    }

    public sealed class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
        }
    }

    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] streams = new VertexStream[16];

        public VertexStream this[int index]
        {
            get { return streams[index] ?? (streams[index] = new VertexStream()); }
        }
    }

    public class GraphicsDevice : IDisposable
    {
        internal GraphicsDevice(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            ResetViewport(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; } = new RenderState();
        public SamplerStateCollection SamplerStates { get; } = new SamplerStateCollection();
        public VertexStreamCollection Vertices { get; } = new VertexStreamCollection();
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }
        public bool IsDisposed { get; private set; }

        internal void ResetViewport(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height, MinDepth = 0f, MaxDepth = 1f };
        }

        /// <summary>
        /// Clear, draw and Present calls are no-ops here; XNA renders and displays the frame.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            if (renderTargetIndex == 0)
            {
                if (renderTarget != null)
                    ResetViewport(renderTarget.Width, renderTarget.Height);
                else
                    ResetViewport(PresentationParameters.BackBufferWidth, PresentationParameters.BackBufferHeight);
            }
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex,
            int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset,
            int primitiveCount) where T : struct
        {
        }

        /// <summary>
        /// Leaves resolveTarget untouched; XNA copies the back buffer's pixels into it.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
        {
        }

        public void Present()
        {
        }

        /// <summary>
        /// Only sets IsDisposed; XNA also releases the device.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
