/*
 * Holds a camera's position and look direction along with its view and projection matrices; the
 * base UpdateCamera does nothing, so both matrices stay all-zero until a subclass's override sets
 * them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE
{
    /// <summary>
    /// A perspective camera placed at Position and looking along LookAt.
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// PiOver4 is 45 degrees.
        /// </summary>
        protected float viewAngle = MathHelper.PiOver4;
        protected float nearClip = 0.1f;
        protected float farClip = 100f;

        public Vector3 Position { get; set; }
        public Vector3 LookAt { get; set; }
        public Matrix ViewMatrix { get; protected set; }
        public Matrix ProjectionMatrix { get; protected set; }

        public virtual void UpdateCamera(GameTime gameTime, GraphicsDevice graphics)
        {
        }
    }
}
