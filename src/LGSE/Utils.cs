using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE
{
    /// <summary>
    /// Small geometry helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The ray from the near plane through the given screen point into the scene.
        /// </summary>
        public static Ray CalculateCursorRay(GraphicsDevice device, Matrix projection, Matrix view, Vector2 position)
        {
            Viewport viewport = device.Viewport;
            Vector3 near = viewport.Unproject(new Vector3(position, 0), projection, view, Matrix.Identity);
            Vector3 far = viewport.Unproject(new Vector3(position, 1), projection, view, Matrix.Identity);
            return new Ray(near, Vector3.Normalize(far - near));
        }
    }
}
