/*
 * Draws the outdoor scene: a lit model, one walking avatar and falling snow. The constructor loads
 * the model, registers a snow particle system as a game component and makes ten random avatar
 * outfits. Update restarts the walker every 35 seconds with a random direction, side of street and
 * outfit, then adds four snowflakes per call. Draw renders the model through DrawMesh, then the
 * snow with the main camera's matrices, then the walker.
 */
namespace myChristmas
{
    using LGSE;
    using LGSE.Entities;
    using LGSE.Helpers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    using LGSE.Particles;
    using Microsoft.Xna.Framework.Content;
    using System;

    class Outdoor : Entity
    {
        #region Fields

        private Avatars walkingAvatars;
        private ParticleSystem snow;
        /// <summary>
        /// Seconds since the last walker restart, reset to 0 once it passes 35.
        /// </summary>
        private float seconds = 0.0f;
        // Create some random outfits
        AvatarDescription[] avatarDescription = new AvatarDescription[10];

        #endregion

        #region Constructor

        public Outdoor(Game game)
            : base(LGSE.RenderTechnique.BasicEffect)
        {
            //LoadContent
            model = game.Content.Load<Model>(@"Outdoor/outside_scene");

            walkingAvatars = new Avatars(game);
            
            snow = new SnowParticleSystem(game, game.Content);            
            // Added to game.Components as well as drawn from Draw through CustomDraw.
            game.Components.Add(snow);

            walkingAvatars.isEnabled = true;

            for (int count = 0; count < avatarDescription.Length; count++)
            {
                avatarDescription[count] = AvatarDescription.CreateRandom();
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Updates the walking avatars and the snow
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Is it time to add an avatar? A lot of code for an easy to understand method
            seconds += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (seconds > 35)
            {
                seconds = 0;
                walkingAvatars.isEnabled = true;
                // Next(10) returns 0 to 9, so values 5 to 9 give true: an even chance for
                // direction and for side.
                if (GameHelper.Random.Next(10) > 4)
                    walkingAvatars.Direction = true;
                else
                    walkingAvatars.Direction = false;
                if (GameHelper.Random.Next(10) > 4)
                    walkingAvatars.SideOfStreet = true;
                else
                    walkingAvatars.SideOfStreet = false;
                // Next(10) covers every index of the ten-entry avatarDescription array.
                walkingAvatars.Description = avatarDescription[GameHelper.Random.Next(10)];

            }

            walkingAvatars.Update(gameTime);

            // Snow
                snow.AddParticle(new Vector3(5.7f + (float)GameHelper.Random.NextDouble() * 5f, 4.0f, -2.0f + (float)GameHelper.Random.NextDouble() * 7f),
                                        new Vector3(0, 0, 0.05f));
                // With the call above, four flakes are added per Update at y 4, x from 5.7 to
                // under 10.7 and z from -2 to under 5; only the first gets a z velocity, 0.05.
                snow.AddParticle(new Vector3(5.7f + (float)GameHelper.Random.NextDouble() * 5f, 4.0f, -2.0f + (float)GameHelper.Random.NextDouble() * 7f),
                        new Vector3(0, 0, 0));
                snow.AddParticle(new Vector3(5.7f + (float)GameHelper.Random.NextDouble() * 5f, 4.0f, -2.0f + (float)GameHelper.Random.NextDouble() * 7f),
                        new Vector3(0, 0, 0));
                snow.AddParticle(new Vector3(5.7f + (float)GameHelper.Random.NextDouble() * 5f, 4.0f, -2.0f + (float)GameHelper.Random.NextDouble() * 7f),
                        new Vector3(0, 0, 0));

                
                base.Update(gameTime);
        }
        #endregion

        #region Custom Draw
        /// <summary>
        /// Draw the model
        /// </summary>        
        public void Draw(GameTime gameTime)
        {

            DrawMesh(model, Main.Camera);

            // Snow is given the current camera each frame before CustomDraw renders it.
            snow.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
            snow.CustomDraw(gameTime);

            walkingAvatars.Draw(gameTime);

        }

        /// <summary>
        /// Draws a mesh
        /// </summary>
        /// <param name="model"></param>
        /// <param name="camera"></param>
        public void DrawMesh(Model model, Camera camera)
        {
            // Absolute bone transforms place each mesh by its parent bone within the model.
            Matrix[] transform = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transform);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // Every effect is cast to BasicEffect, so the model must use it; lighting, colours
                // and camera are set again on each draw.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Color.White.ToVector3();
                    effect.AmbientLightColor = Color.White.ToVector3();
                    effect.View = camera.ViewMatrix;
                    effect.Projection = camera.ProjectionMatrix;
                    // XNA multiplies row vectors, so scale applies first, then yaw, pitch and roll
                    // from Rotation Y, X and Z, then the bone transform, then the move to
                    // Position.
                    effect.World = Matrix.CreateScale(base.Scale) * Matrix.CreateFromYawPitchRoll(base.Rotation.Y, base.Rotation.X, base.Rotation.Z) * transform[mesh.ParentBone.Index] * Matrix.CreateTranslation(base.Position);
                }
                mesh.Draw();
            }
        }
        #endregion
    }
}
