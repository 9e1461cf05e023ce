/*
 * Draws a gramophone entity with its tone arm, spinning record and record sleeves, and animates
 * them while the MediaPlayer is playing. Update turns the record by one radian per second of game
 * time, bobs the arm slightly on a 1.5 second cycle and sweeps it across the record over ten
 * minutes before it snaps back. Draw renders the body and arm through their own effect's World,
 * View, Projection and AmbientColor parameters, and the record and sleeves with BasicEffect
 * lighting; both paths scale ambient light by MyGlobals.GlobalLight and use Main.Camera's view and
 * projection.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using LGSE.Helpers;
using LGSE.Entities;
using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;

#endregion

namespace myChristmas
{
    class RecordPlayer : LGSE.Entities.Entity
    {
        Model arm;
        Model record;
        Model sleeves;
 
        /// <summary>
        /// The body model goes into the base entity's model field and is drawn with the entity's
        /// Rotation and Position; the other three models are kept here with their own placement.
        /// </summary>
        public RecordPlayer(Game game)
            : base(RenderTechnique.Vanilla)
        {
            model = game.Content.Load<Model>("Room/RecordPlayer/gramaphonebrass2");
            arm = game.Content.Load<Model>("Room/RecordPlayer/recordhead");
            record = game.Content.Load<Model>("Room/RecordPlayer/Record");
            sleeves = game.Content.Load<Model>("Room/RecordPlayer/recordsleaves");
        }


        /// <summary>
        /// Arm and record keep these fixed positions; only their rotations change in Update.
        /// </summary>
        Vector3 armPosition = new Vector3(3.558f, 0.315f, 0.175f);
        Vector3 armRotation = new Vector3();

        Vector3 recordPosition = new Vector3(3.396f, 1.174f, 0.191f);
        Vector3 recordRotation = new Vector3();

        /// <summary>
        /// bobbingTime runs from 0 to 1.5 seconds and then resets, flipping bobbingDirection so the
        /// arm alternates between rising and falling.
        /// </summary>
        float bobbingTime = 0.0f;
        bool bobbingDirection = true;

        /// <summary>
        /// Seconds of playback since the arm last returned to its start; it wraps to zero after 600
        /// seconds.
        /// </summary>
        float totalTime = 0f;

        public override void Update(GameTime gameTime)
        {
            // While paused or stopped nothing moves and no timer advances, so the arm and record
            // hold their poses.
            if (MediaPlayer.State == MediaState.Playing)
            {
                this.recordRotation -= new Vector3(0f, (float)gameTime.ElapsedGameTime.TotalSeconds, 0f);
                bobbingTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // At 1/60 s per frame about 91 frames pass before the reset; the overshoot past
                // 1.5 is dropped, not carried into the next cycle.
                if (bobbingTime > 1.5f)
                {
                    bobbingTime = 0f;
                    bobbingDirection = !bobbingDirection;
                }

                float bobAngle = 0f;
                totalTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (totalTime > 10 * 60)
                {
                    totalTime = 0f;
                }

                if (bobbingDirection)
                {
                    // SmoothStep eases the pitch between -0.01 and 0.025 radians; at bobbingTime
                    // 0.75 it gives the midpoint 0.0075.
                    bobAngle = MathHelper.SmoothStep(-0.01f, 0.025f, bobbingTime / 1.5f);
                }
                else
                {
                    bobAngle = MathHelper.SmoothStep(0.025f, -0.01f, bobbingTime / 1.5f);
                }

                // X takes the bob pitch, Y is kept and Z (roll) sweeps linearly from -0.48 to 0.13
                // over the ten minutes; at totalTime 300 it is -0.175.
                this.armRotation = new Vector3(
                    bobAngle,
                    this.armRotation.Y,
                    MathHelper.Lerp(-0.48f, 0.13f, totalTime / (10 * 60))
                    );
            }
            // Runs whether or not music is playing.
            base.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            // Body and arm must carry an effect with World, View, Projection and AmbientColor
            // parameters, while the record and sleeves have their effects cast to BasicEffect.
            DrawChrome(model, Rotation, Position);
            DrawChrome(arm, armRotation, armPosition);
            DrawModel(record, recordRotation, recordPosition);
            DrawModel(sleeves);
        }

        /// <summary>
        /// Unlike the three-argument overload, no rotation or translation is applied, so the sleeve
        /// meshes sit wherever their bones place them.
        /// </summary>
        void DrawModel(Model model)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;

                    effect.DiffuseColor = new Vector3(1f, 1f, 1f);
                    // Ambient is 0.7 of the global light per channel, for example 0.35 grey at
                    // GlobalLight 0.5, while the directional light stays full white.
                    effect.AmbientLightColor = new Vector3(0.7f * MyGlobals.GlobalLight, 0.7f * MyGlobals.GlobalLight, 0.7f * MyGlobals.GlobalLight);

                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.DiffuseColor = Vector3.One;
                    effect.DirectionalLight0.Direction = new Vector3(1, -0.3f, 0.3f);

                    // Meshes are matched by exact name, so these two meshes show the album
                    // textures held on Main.
                    if (mesh.Name == "mesh_own_record")
                    {
                        effect.Texture = Main.AlbumTexture;
                    }

                    if (mesh.Name == "mesh_carol_record")
                    {
                        effect.Texture = Main.ChristmasCarolsAlbumTexture;
                    }

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    effect.World = transforms[mesh.ParentBone.Index];

                }
                mesh.Draw();
            }
        }

        void DrawChrome(Model model, Vector3 rotation, Vector3 position)
        {

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {


                foreach (Effect effect in mesh.Effects)
                {
                    // Rotation is applied in mesh space before the bone transform, and translation
                    // comes last, so the part turns about its own model origin before being moved
                    // to position.
                    Matrix world = Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) * transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(position);

                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["View"].SetValue(Main.Camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(Main.Camera.ProjectionMatrix);
                    // Ambient here is 0.5 of the global light, lower than the 0.7 used for
                    // BasicEffect models.
                    effect.Parameters["AmbientColor"].SetValue(0.5f * MyGlobals.GlobalLight);

                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Same lighting as the sleeves, plus the rotate, bone, translate world used for the chrome
        /// parts.
        /// </summary>
        void DrawModel(Model model, Vector3 rotation, Vector3 position)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;

                    effect.DiffuseColor = new Vector3(1f, 1f, 1f);
                    effect.AmbientLightColor = new Vector3(0.7f * MyGlobals.GlobalLight, 0.7f * MyGlobals.GlobalLight, 0.7f * MyGlobals.GlobalLight);



                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.DiffuseColor = Vector3.One;
                    effect.DirectionalLight0.Direction = new Vector3(1, -0.3f, 0.3f);

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    effect.World = Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) * transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(position);
                }
                mesh.Draw();
            }
        }
    }

    
}
