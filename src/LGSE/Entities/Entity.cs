// LGSE engine: a placed, scaled and rotated model in the scene.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Entities
{
    public abstract class Entity
    {
        readonly RenderTechnique renderTechnique;

        protected Model model;

        protected Entity(RenderTechnique renderTechnique)
        {
            this.renderTechnique = renderTechnique;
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

        /// <summary>
        /// Draws the model scaled, rotated, by its bones and then moved to Position, shaded as
        /// the entity's RenderTechnique says.
        /// </summary>
        public virtual void DrawModel(Camera camera)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            Matrix orientation = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z);

            foreach (ModelMesh mesh in model.Meshes)
            {
                Matrix world = orientation * transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect basic = effect as BasicEffect;
                    if (basic != null && renderTechnique != RenderTechnique.Chrome && renderTechnique != RenderTechnique.EnvironmentMapping)
                    {
                        if (renderTechnique == RenderTechnique.Default)
                            basic.LightingEnabled = true;
                        else if (renderTechnique == RenderTechnique.Vanilla)
                            basic.LightingEnabled = false;
                        basic.World = world;
                        basic.View = camera.ViewMatrix;
                        basic.Projection = camera.ProjectionMatrix;
                    }
                    else
                    {
                        effect.Parameters["World"].SetValue(world);
                        effect.Parameters["View"].SetValue(camera.ViewMatrix);
                        effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                    }
                }
                mesh.Draw();
            }
        }
    }
}
