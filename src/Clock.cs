/*
 * Animates a grandfather clock from the system time and rings it on the hour. Update watches
 * DateTime.Now for a change of hour. When Settings.ClockChimes is on, it plays the long chime,
 * waits, and then rings one ding per hour on a 12-hour dial, with MyGlobals.isClockChiming true
 * until the last ding. Draw sets the inherited Position and Rotation before each part, because
 * DrawMyModel and DrawMyChrome read them. The parts are drawn in order: hands, brass case,
 * pendulum, then glass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using LGSE.Entities;

namespace myChristmas
{
    class Clock : Entity
    {
        private Model hour;
        private Model clockBrass;
        private Model pendulum;
        private Model glass;
        private SoundEffect sfxChime;
        private SoundEffect sfxDing;

        /// <summary>
        /// Set to the current hour at construction, so starting the program does not chime; only a
        /// later change of hour does.
        /// </summary>
        private int lastHour;
        private float timeToChime;
        private bool playChime;
        private float timeBetweenChimes;
        private int timesChimed;

        private int numTimesToChime;


        /// <summary>
        /// Pendulum phase: seconds moves between 0 and 1, and direction says whether it is rising.
        /// </summary>
        private bool direction = true;
        private float seconds;

        #region Initialization

        public Clock(Game game)
            : base(LGSE.RenderTechnique.Default)
        {
            model = game.Content.Load<Model>("Room/Clock/Min");
            hour = game.Content.Load<Model>("Room/Clock/Hour");
            clockBrass = game.Content.Load<Model>("Room/Clock/ClockBrass");
            pendulum = game.Content.Load<Model>("Room/Clock/pendulum");
            glass = game.Content.Load<Model>("Room/Clock/ClockGlass");
            sfxChime = game.Content.Load<SoundEffect>("Room/Clock/West");
            sfxDing = game.Content.Load<SoundEffect>("Room/Clock/Chime");

            lastHour = DateTime.Now.Hour;
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            DateTime currentTime = DateTime.Now;
            if (lastHour != currentTime.Hour)
            {
                lastHour = currentTime.Hour;
                if (Settings.ClockChimes)
                {
                    MyGlobals.isClockChiming = true;
                    sfxChime.Play();
                    playChime = true;
                    timeToChime = 0.0f;

                    // Converts the 24-hour value to dial hours: 13 becomes 1, 12 stays 12, and 0
                    // becomes 12.
                    numTimesToChime = lastHour;
                    if (numTimesToChime > 12)
                        numTimesToChime -= 12;
                    if (numTimesToChime == 0)
                        numTimesToChime = 12;
                }
            }

            if (playChime)
            {
                timeToChime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Dings begin only after 17 seconds of the chime sound, then one plays each time
                // more than 2.5 seconds build up. At 3 o'clock the last ding lands near 17 + 3 ×
                // 2.5 = 24.5 seconds.
                if (timeToChime > 17.0f)
                {
                    timeBetweenChimes += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (timeBetweenChimes > 2.5f)
                    {
                        timeBetweenChimes = 0;
                        timesChimed++;
                        sfxDing.Play();
                        // Clearing the counter together with the flags means the next hour starts
                        // from zero dings.
                        if (timesChimed >= numTimesToChime)
                        {
                            MyGlobals.isClockChiming = false;
                            timesChimed = 0;
                            playChime = false;
                        }
                    }
                }
            }
        }

        #endregion

        #region Draw

        public void Draw(GameTime gameTime)
        {
            DateTime currentTime = DateTime.Now;

            Position = new Vector3(-2.14f, 2.03f, -1.42f);
            // Minute hand: TotalMinutes minus whole hours × 60 gives the minutes into the hour, at
            // 6 degrees each. At 3:15:30 that is 15.5 × 6 = 93 degrees, negated on the roll axis.
            Rotation = new Vector3(0.0f, MathHelper.ToRadians(45), -MathHelper.ToRadians((((float)currentTime.TimeOfDay.TotalMinutes - (currentTime.TimeOfDay.Hours * 60)) * 6.0f)));
            DrawMyModel(model);
            // Hour hand: 30 degrees per hour of TotalHours. 15:30 gives 465 degrees, the same as
            // 105, so 24-hour time lands right on the 12-hour dial.
            Rotation = new Vector3(0.0f, MathHelper.ToRadians(45), -MathHelper.ToRadians(((float)currentTime.TimeOfDay.TotalHours * 30.0f)));
            DrawMyModel(hour);

            // DrawChrome uses bone transforms alone and ignores Position, Rotation and Scale.
            DrawChrome(clockBrass);

            if (direction)
                seconds += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else
                seconds -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The phase climbs for one second, is clamped at 1, then falls back to 0, so a full
            // swing cycle takes two seconds.
            if (seconds >= 1.0f)
            {
                direction = false;
                seconds = 1.0f;
            }

            if (seconds <= 0.0f)
            {
                direction = true;
                seconds = 0.0f;
            }

            // SmoothStep eases the swing between -10 and 10 degrees so it slows near each end; at
            // phase 0.5 it is 0.
            Rotation = new Vector3(0, MathHelper.ToRadians(45), MathHelper.ToRadians(MathHelper.SmoothStep(-10.0f, 10.0f, seconds)));
            Position = new Vector3(-2.24f, 1.7f, -1.5f);
            DrawMyChrome(pendulum);

            // Zeroing places the glass by its bone transforms only; both values stay zero after
            // Draw returns.
            Position = new Vector3(0.0f);
            Rotation = new Vector3(0.0f);
            // Blending is on only for the glass, which is drawn after the other parts, and is
            // switched off again afterwards.
            Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            DrawMyModel(glass);
            Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }

        /// <summary>
        /// Every effect must be a BasicEffect, or the foreach cast throws. World applies Scale,
        /// then yaw-pitch-roll from Rotation, then the mesh's bone transform, then translation to
        /// Position.
        /// </summary>
        public void DrawMyModel(Model model)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect e in mesh.Effects)
                {
                    e.AmbientLightColor = new Vector3(MyGlobals.GlobalLight);
                    e.PreferPerPixelLighting = true;
                    e.View = Main.Camera.ViewMatrix;
                    e.Projection = Main.Camera.ProjectionMatrix;
                    e.World = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Builds the same world matrix as DrawMyModel but sets it through named parameters, so the
        /// effect must declare World, View, Projection, AmbientColor and LightColor. LightColor
        /// keeps red full, scales green to 0.55 and blue to 0.06, and is dimmed by GlobalLight.
        /// </summary>
        private void DrawMyChrome(Model model)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            Matrix worldMatrix = new Matrix();
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect e in mesh.Effects)
                {
                    worldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * modelTransforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                    e.Parameters["World"].SetValue(worldMatrix);
                    e.Parameters["View"].SetValue(Main.Camera.ViewMatrix);
                    e.Parameters["Projection"].SetValue(Main.Camera.ProjectionMatrix);
                    e.Parameters["AmbientColor"].SetValue(0.5f * MyGlobals.GlobalLight);
                    e.Parameters["LightColor"].SetValue(new Vector3(1.0f, 0.55f, 0.06f) * MyGlobals.GlobalLight);
                }
                mesh.Draw();
            }
        }

        private void DrawChrome(Model model)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            Matrix worldMatrix = new Matrix();
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect e in mesh.Effects)
                {
                    worldMatrix = modelTransforms[mesh.ParentBone.Index];
                    e.Parameters["World"].SetValue(worldMatrix);
                    e.Parameters["View"].SetValue(Main.Camera.ViewMatrix);
                    e.Parameters["Projection"].SetValue(Main.Camera.ProjectionMatrix);
                    e.Parameters["AmbientColor"].SetValue(0.5f * MyGlobals.GlobalLight);
                    e.Parameters["LightColor"].SetValue(new Vector3(1.0f, 0.55f, 0.06f) * MyGlobals.GlobalLight);
                }
                mesh.Draw();
            }
        }

        #endregion
    }
}
