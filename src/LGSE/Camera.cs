// LGSE engine: a perspective camera placed at Position and looking along LookAt.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE
{
    public class Camera
    {
        protected float viewAngle = MathHelper.PiOver4;
        protected float nearClip = 0.1f;
        protected float farClip = 100f;

        public Vector3 Position { get; set; }
        public Vector3 LookAt { get; set; }
        public Matrix ViewMatrix { get; protected set; }
        public Matrix ProjectionMatrix { get; protected set; }

        /// <summary>
        /// Rebuilds the view from Position and LookAt, and the projection from the viewport.
        /// </summary>
        public virtual void UpdateCamera(GameTime gameTime, GraphicsDevice graphics)
        {
            ViewMatrix = Matrix.CreateLookAt(Position, Position + LookAt, Vector3.Up);
            Viewport viewport = graphics.Viewport;
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(viewAngle,
                (float)viewport.Width / viewport.Height, nearClip, farClip);
        }
    }
}
