/*
 * Draws the fireplace and owns its particle effects. The constructor loads the brick, ember, log
 * and rack models, then creates and registers the Amber and Smoke particle systems and six
 * FireEmitterBase flames. Each Draw lights the models with random flicker and rescales the flames
 * when MyGlobals.GlobalLight changes. It then draws the flames, amber and smoke through
 * CustomDraw, and every 0.2 seconds it emits one amber and one smoke particle. GlobalLight is read
 * on every call and sets model brightness, flame size and smoke opacity together.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Particles;
using LGSE.Entities;
using LGSE.Helpers;

namespace myChristmas
{
    class Fireplace : Entity
    {
        private Model embers;
        private Model logsMiddle;
        private Model logsTop;
        private Model fireRack;
        private ParticleSystem amber;
        private ParticleSystem smoke;
        private float spawnTimer;
        private FireEmitterBase fireSmallFront;
        private FireEmitterBase fireBackLarge;
        private FireEmitterBase fireMiddleMedium;
        private FireEmitterBase fireSmallRight;
        private FireEmitterBase candleLeft;
        private FireEmitterBase candleRight;
        /// <summary>
        /// Starts at 0, so the first Draw with a nonzero GlobalLight rescales every flame.
        /// </summary>
        private float lastGlobalLight;

        #region Initialization

        public Fireplace(Game game)
            : base(LGSE.RenderTechnique.Default)
        {
            // model, inherited from Entity, holds the back bricks; each other part has its own
            // field.
            model = game.Content.Load<Model>("Fireplace/backbricks");
            embers = game.Content.Load<Model>("Fireplace/Fire_embers");
            logsMiddle = game.Content.Load<Model>("Fireplace/Fire_middlelog");
            logsTop = game.Content.Load<Model>("Fireplace/Fire_toplog");
            fireRack = game.Content.Load<Model>("Fireplace/Fire_Rack");

            amber = new Amber(game, game.Content);
            amber.Initialize();
            game.Components.Add(amber);

            smoke = new Smoke(game, game.Content);
            smoke.Initialize();
            smoke.DrawOrder = 100;
            game.Components.Add(smoke);

            // The particleScale values set here are the base sizes that Draw multiplies by
            // GlobalLight.
            fireBackLarge = new FireEmitterBase(game, 3, Color.White);
            fireBackLarge.particleScale = 0.35f;
            fireBackLarge.myPosition = new Vector3(-0.01f, 0.05f, -1.5f);
            fireBackLarge.noiseFrequency = 0.2f;
            fireBackLarge.Initialize();
            game.Components.Add(fireBackLarge);

            fireMiddleMedium = new FireEmitterBase(game, 10, Color.White);
            fireMiddleMedium.particleScale = 0.09f;
            fireMiddleMedium.myPosition = new Vector3(0.0f, 0.11f, -1.35f);
            fireMiddleMedium.noiseFrequency = 0.2f;
            fireMiddleMedium.Initialize();
            game.Components.Add(fireMiddleMedium);

            fireSmallFront = new FireEmitterBase(game, 3, Color.White);
            fireSmallFront.particleScale = 0.02f;
            fireSmallFront.myPosition = new Vector3(-0.01f, 0.02f, -1.4f);
            game.Components.Add(fireSmallFront);
            fireSmallFront.noiseFrequency = 0.25f;
            fireSmallFront.Initialize();

            fireSmallRight = new FireEmitterBase(game, 3, Color.White);
            fireSmallRight.particleScale = 0.02f;
            fireSmallRight.myPosition = new Vector3(0.14f, 0.02f, -1.4f);
            game.Components.Add(fireSmallRight);
            fireSmallRight.noiseFrequency = 0.25f;
            fireSmallRight.Initialize();

            // The two candle flames sit at y 0.89, above the four fire flames at y 0.02 to 0.11.
            candleLeft = new FireEmitterBase(game, 1, Color.White);
            candleLeft.particleScale = 0.04f;
            candleLeft.myPosition = new Vector3(-0.33f, 0.89f, -1.04f);
            game.Components.Add(candleLeft);
            candleLeft.noiseFrequency = 0.25f;
            candleLeft.Initialize();

            candleRight = new FireEmitterBase(game, 1, Color.White);
            candleRight.particleScale = 0.04f;
            candleRight.myPosition = new Vector3(0.49f, 0.89f, -1.04f);
            game.Components.Add(candleRight);
            candleRight.noiseFrequency = 0.25f;
            candleRight.Initialize();
        }

        #endregion

        #region Draw

        public void Draw(GameTime gameTime)
        {
            // Each frame the brick diffuse is random in [0.3, 0.5) and the rack's in [0.5, 0.55),
            // which makes them flicker; embers and logs use fixed values.
            DrawFireplaceModel(model, (float)GameHelper.Random.NextDouble() * 0.2f + 0.3f);
            DrawEmbersModel(embers, 0.5f);
            DrawMyModel(logsMiddle, 0.7f);
            DrawMyModel(logsTop, 0.7f);
            DrawMyModel(fireRack, (float)GameHelper.Random.NextDouble() * 0.05f + 0.5f);

            // Rescales the flames only when the global light changes, so vertices are not rebuilt
            // every frame.
            if (lastGlobalLight != MyGlobals.GlobalLight)
            {
                lastGlobalLight = MyGlobals.GlobalLight;
                candleRight.RebuildVertices = true;
                candleLeft.RebuildVertices = true;
                fireBackLarge.RebuildVertices = true;
                fireMiddleMedium.RebuildVertices = true;
                fireSmallFront.RebuildVertices = true;
                fireSmallRight.RebuildVertices = true;

                // Each scale is recomputed from its fixed base size, not from its current value,
                // so repeated light changes never compound. At GlobalLight 0.5 the back flame gets
                // 0.35 × 0.5 = 0.175.
                candleRight.particleScale = 0.04f * MyGlobals.GlobalLight;
                candleLeft.particleScale = 0.04f * MyGlobals.GlobalLight;
                fireBackLarge.particleScale = 0.35f * MyGlobals.GlobalLight;
                fireMiddleMedium.particleScale = 0.09f * MyGlobals.GlobalLight;
                fireSmallRight.particleScale = 0.02f * MyGlobals.GlobalLight;
                fireSmallFront.particleScale = 0.02f * MyGlobals.GlobalLight;
            }

                // FireSetup is called once before the first flame draw and FireRevert once after
                // the last, bracketing all six CustomDraw calls; any new flame belongs between
                // them.
                candleLeft.FireSetup();
                candleLeft.CustomDraw(gameTime);
                candleRight.CustomDraw(gameTime);

                fireBackLarge.CustomDraw(gameTime);
                fireMiddleMedium.CustomDraw(gameTime);
                fireSmallRight.CustomDraw(gameTime);
                fireSmallFront.CustomDraw(gameTime);
                fireSmallFront.FireRevert();


                // Called before the particle systems draw and again at the end of Draw, so
                // whatever draws next starts from the same setup.
                GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
                amber.CustomDraw(gameTime);
                // Smoke opacity follows the room light: GlobalLight 0.5 gives GlobalAlpha 0.5.
                smoke.GlobalAlpha = MyGlobals.GlobalLight;
                smoke.CustomDraw(gameTime);

                // The timer resets to zero instead of subtracting 0.2, so at most one pair is
                // added per frame and any overshoot past 0.2 is dropped.
                spawnTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (spawnTimer >= 0.2)
                {
                    spawnTimer = 0.0f;
                    // Both particles start at a random x from -0.15 up to 0.55, with y 0, z -3 and
                    // zero velocity. A random value of 0.5 gives x = 0.2.
                    amber.AddParticle(new Vector3(-0.15f + (float)GameHelper.Random.NextDouble() * 0.7f, 0, -3), new Vector3(0, 0, 0));
                    smoke.AddParticle(new Vector3(-0.15f + (float)GameHelper.Random.NextDouble() * 0.7f, 0, -3), new Vector3(0, 0, 0));
                }

                amber.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
                smoke.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);

            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
        }

        /// <summary>
        /// Ambient light is OrangeRed dimmed by GlobalLight, so the bricks' tint fades with the
        /// room. Every effect must be a BasicEffect.
        /// </summary>
        private void DrawFireplaceModel(Model model, float light)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.PreferPerPixelLighting = true;
                    e.LightingEnabled = true;
                    e.DiffuseColor = new Vector3(light);
                    e.AmbientLightColor = Color.OrangeRed.ToVector3() * MyGlobals.GlobalLight;
                    e.View = Main.Camera.ViewMatrix;
                    e.Projection = Main.Camera.ProjectionMatrix;
                    e.World = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Same transform as DrawFireplaceModel, but with white ambient light scaled by
        /// GlobalLight; light sets only the diffuse color.
        /// </summary>
        private void DrawMyModel(Model model, float light)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.PreferPerPixelLighting = true;
                    e.LightingEnabled = true;
                    e.DiffuseColor = new Vector3(light);
                    e.AmbientLightColor = Color.White.ToVector3() * MyGlobals.GlobalLight;
                    e.View = Main.Camera.ViewMatrix;
                    e.Projection = Main.Camera.ProjectionMatrix;
                    e.World = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Ambient is full white and not scaled by GlobalLight, so the embers stay bright as the
        /// room dims.
        /// </summary>
        private void DrawEmbersModel(Model model, float light)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.PreferPerPixelLighting = true;
                    e.LightingEnabled = true;
                    e.DiffuseColor = new Vector3(light);
                    e.AmbientLightColor = Color.White.ToVector3();
                    e.View = Main.Camera.ViewMatrix;
                    e.Projection = Main.Camera.ProjectionMatrix;
                    e.World = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
        }

        #endregion
    }
}
