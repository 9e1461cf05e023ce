// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): textures and render targets that keep their size and data, no pixels drawn.
namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : GraphicsResource
    {
    }

    public class Texture2D : Texture
    {
        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels,
            SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
        }
    }

    public class Texture3D : Texture
    {
        internal Texture3D(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }
    }

    public class RenderTarget2D : GraphicsResource
    {
        Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels,
            SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// Always false here; in XNA it turns true when the device loses the target's contents.
        /// </summary>
        public bool IsContentLost { get { return false; } }

        public Texture2D GetTexture()
        {
            return texture ?? (texture = new Texture2D(GraphicsDevice, Width, Height));
        }
    }
}
