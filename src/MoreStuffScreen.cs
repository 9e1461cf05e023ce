/*
 * Shows a menu screen that raises a textured model into view and cycles its texture through three
 * loaded page images. The constructor loads the model and pages and adds a single Next entry that
 * advances pageIndex. Each non-bloom Draw3D pass moves a 0–1 progress value, which rises while the
 * screen is open and falls after cancel, and positions the model from it. DrawMesh then draws the
 * model with the current page on its first effect.
 */
using System;
using LGSE;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using LGSE.Screens;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace myChristmas
{
    internal class MoreStuffScreen : MenuScreen
    {
        Model fishtank;

        /// <summary>
        /// next_Selected wraps pageIndex within 0..2, so it always indexes one of these three
        /// loaded textures.
        /// </summary>
        Texture2D[] pages = new Texture2D[3];

        /// <summary>
        /// Seconds of animation, clamped to 0..1. At 0 the model sits at Y -0.5; at 1 it sits at Y
        /// 1.8.
        /// </summary>
        float progress=0f;
        int pageIndex=0;

        Vector3 fishtankBookPos = new Vector3(-1.9f, 1.3f, 1.6f);
        Vector3 fishtankBookRot = new Vector3(-0.15f, 0.45f, -1.25f);

        Vector3 avatarBookPos = new Vector3(-1.9f, 1.3f, 1.6f);
        Vector3 avatarBookRot = new Vector3(-0.15f, 0.45f, -1.25f);

        /// <summary>
        /// True until OnCancel runs; it decides whether progress climbs or falls.
        /// </summary>
        bool start = true;
        public MoreStuffScreen()
            : base("More Stuff")
        {

            var content = Main.ScreenManager.Game.Content;

            fishtank = content.Load<Model>("Menu/About/MyFishtank");
            pages[0] = content.Load<Texture2D>("Menu/About/AboutPageRockets");
            pages[1] = content.Load<Texture2D>("Menu/About/AboutPageFishtank");
            pages[2] = content.Load<Texture2D>("Menu/About/AboutPageFacebook");
            var next = new MenuEntry("Next");
            next.Selected += new EventHandler<PlayerIndexEventArgs>(next_Selected);
            MenuEntries.Add(next);


        }

        void next_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Next wraps around: a press on page 2 returns to page 0.
            pageIndex++;
            if (pageIndex > 2)
            {
                pageIndex = 0;
            }
        }

        public override void Draw3D(GameTime gameTime, bool withBloom)
        {
            // All motion and drawing happen only when withBloom is false, so the bloom pass
            // neither draws the model nor advances the animation.
            if (!withBloom)
            {
                if (start)
                {
                    progress += (float)gameTime.ElapsedGameTime.TotalSeconds;

                }
                else
                {
                    progress -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

                // Clamping keeps SmoothStep's input in 0..1. For example, a 0.05 s frame at
                // progress 0.98 gives 1.03, which is reset to 1.
                if(progress>1)
                {
                    progress = 1;
                }
                if (progress < 0)
                {
                    progress = 0;
                }

                // Eases height from 0 to 2.3; at progress 0.5 rise is 1.15, placing the model at
                // Y 0.65.
                var rise=MathHelper.SmoothStep(0, 2.3f, progress);
                fishtankBookPos = new Vector3(fishtankBookPos.X, -0.5f+rise, fishtankBookPos.Z);

                // Each of the three page indices draws the same model at the same pose; only the
                // texture chosen inside DrawMesh changes.
                if (pageIndex == 0)
                {
                    DrawMesh(fishtank, fishtankBookPos, fishtankBookRot);
                }

                if (pageIndex == 1)
                {
                    DrawMesh(fishtank, fishtankBookPos, fishtankBookRot);
                }

                if (pageIndex == 2)
                {
                    DrawMesh(fishtank, fishtankBookPos, fishtankBookRot);
                }
                
                base.Draw3D(gameTime, withBloom);
            }
        }

        /// <summary>
        /// The camera is sent back and the menu flag cleared before the base cancel. start is
        /// flipped last, so any later Draw3D calls lower the model until progress reaches 0.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Main.Camera.SetTarget(
                    new Vector3(-0.032f, 1.405f, 2.432f),
                    new Vector3(-0.928f, 0.058f, -0.365f)
                );
            Main.isMenuActive = false;
            base.OnCancel(playerIndex);

            start = false;

        }


        public void DrawMesh(Model model, Vector3 pos, Vector3 rot )
        {

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            int k = 0;
            foreach (ModelMesh mesh in model.Meshes)
            {

                foreach (BasicEffect effect in mesh.Effects)
                {

                    effect.PreferPerPixelLighting = true;


                    // k counts effects across all meshes, so only the first effect of the first
                    // mesh gets the current page texture. Other effects keep whatever texture they
                    // already have.
                    if (k == 0)
                    {
                        effect.Texture = pages[pageIndex];
                    }
                    k++;

                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Color.White.ToVector3();
                    effect.AmbientLightColor =
                        Color.White.ToVector3() * MyGlobals.GlobalLight;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    // Order matters: scale first, then yaw/pitch/roll from rot (Y as yaw, X as
                    // pitch, Z as roll), then the bone transform, then translation to pos. The
                    // model therefore turns about its own origin before it is moved.
                    effect.World =
                        Matrix.CreateScale(1f)
                        *
                        Matrix.CreateFromYawPitchRoll(rot.Y, rot.X, rot.Z)
                         *
                        transforms[mesh.ParentBone.Index]
                        *
                        Matrix.CreateTranslation(pos);
                        


                }

                mesh.Draw();
            }



        }

    }
}
