using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Entities
{
    /// <summary>
    /// A placed, scaled and rotated model in the scene.
    /// </summary>
    public abstract class Entity
    {
        protected Model model;

        protected Entity(RenderTechnique renderTechnique)
        {
            Scale = 1;
        }

        public Vector3 Position { get; set; }

        /// <summary>
        /// Pitch (X), yaw (Y) and roll (Z) in radians.
        /// </summary>
        public Vector3 Rotation { get; set; }

        public float Scale { get; set; }
        public bool isSelected { get; set; }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void DrawModel(Camera camera)
        {
        }
    }
}
