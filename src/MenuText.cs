/*
 * Shows a 3D menu label that grows in while selected and fades out once activated, and moves the
 * shared scene camera between two stored views. Update reads A to call Activate, which sets the
 * close-up view, and, through Input, reads B to return to the selected view. timeSelected drives
 * Scale over half a second and timeActive drives alpha over fadeTime. DrawModel lights each mesh
 * with fixed colours and skips drawing at zero alpha.
 */
#region Using Directives

using System;

using LGSE;
using LGSE.Entities;
using LGSE.Helpers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace myChristmas
{
    public class MenuText : Entity
    {
        const float fadeTime = 1f;
        float timeSelected = 0f;
        public bool isActive { get; set; }
        float timeActive = 0f;
       
        /// <summary>
        /// The camera view restored by Input and Reset; the close-up pair below is the view
        /// Activate moves to.
        /// </summary>
        public Vector3 cameraSelectedPosition { get; set; }
        public Vector3 cameraSelectedLookAt { get; set; }
        public Vector3 cameraCloseUp = new Vector3();
        public Vector3 cameraCloseUpLookAt = new Vector3();

        private float alpha = 1f;

        public MenuText(Game game, string Filename)
            : base(RenderTechnique.Default)
        {
            model = game.Content.Load<Model>(Filename);
            isSelected = false;
            Scale = 0f;
        }

        public virtual void Activate()
        {
            isActive = true;
            Main.Camera.SetTarget(cameraCloseUp, cameraCloseUpLookAt);
        }

        public virtual void Input()
        {
            // B is ignored while Main.isMenuActive is set; SantaTimeScreen clears that flag when
            // it is cancelled.
            if (!Main.isMenuActive)
            {
                //B
                if (Main.InputState.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer.Value))
                {
                    // Resetting timeSelected shrinks Scale to zero on this frame; while the label
                    // is still selected it grows back over half a second.
                    timeSelected = 0f;
                    isActive = false;
                    Main.Camera.SetTarget(cameraSelectedPosition, cameraSelectedLookAt);
                }
            }
        }

        /// <summary>
        /// Does what the B branch of Input does, without checking input or Main.isMenuActive.
        /// </summary>
        public void Reset()
        {
            timeSelected = 0f;
            isActive = false;
            Main.Camera.SetTarget(cameraSelectedPosition, cameraSelectedLookAt);
        }

        public override void Update(GameTime gameTime)
        {
            if (isSelected)
            {
                Input();
                if (!isActive)
                    if (Main.InputState.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value))
                    {
                        Activate();
                    }

                if (isActive)
                    timeActive += (float)gameTime.ElapsedGameTime.TotalSeconds;
                else
                    timeActive = 0f;

                // Clamping keeps the ratio at most 1, so alpha settles at 0; for example, after
                // 0.5 s active, SmoothStep(1, 0, 0.5) gives alpha 0.5.
                if (timeActive > fadeTime)
                    timeActive = fadeTime;
                alpha = MathHelper.SmoothStep(1.0f, 0f, timeActive / fadeTime);
            }

            //Selected
            if (isSelected)
                timeSelected += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else
                timeSelected -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (timeSelected > .5f)
                timeSelected = .5f;

            if (timeSelected < 0f)
                timeSelected = 0f;

            // With timeSelected clamped to 0 to 0.5 s the ratio runs 0 to 1; at 0.25 s Scale is
            // 0.5.
            Scale = MathHelper.SmoothStep(0f, 1f, timeSelected / .5f);
            
            base.Update(gameTime);
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            DrawModel(Main.Camera);
        }

        public override void DrawModel(Camera camera)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so a model with any other effect
                // type throws here.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = false;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Color.Red.ToVector3();
                    effect.AmbientLightColor = new Vector3(0.3f);
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.DiffuseColor = Color.BurlyWood.ToVector3();
                    effect.DirectionalLight0.Direction = new Vector3(0, -.5f, -.3f);

                    effect.Alpha = alpha;
                    effect.View = camera.ViewMatrix;
                    effect.Projection = camera.ProjectionMatrix;

                    // Scale comes first, then yaw, pitch and roll from Rotation, then the bone's
                    // own transform, then translation to Position.
                    effect.World = (Matrix.CreateScale(Scale) *
                        Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                        transforms[mesh.ParentBone.Index] *
                        Matrix.CreateTranslation(Position));
                }
                if (alpha > 0)
                    mesh.Draw();
            }
        }
    }
}
