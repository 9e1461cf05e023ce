/*
 * Animates and draws one avatar that cycles through randomly chosen idle animations. The
 * constructor builds four idle clips and picks one. Once enabled, each Update loads a random
 * avatar if no renderer exists, sets the view, projection and world matrices, advances the current
 * clip and stores its bone transforms. When the clip reaches its end, Update starts another random
 * clip. Draw then lights the renderer and draws it with those stored transforms and
 * CustomExpression, so Update must run before Draw for a pose to exist.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using LGSE.Helpers;
#endregion

namespace myChristmas
{
    class AvatarSingers
    {
        public bool isEnabled
        {
            get;
            set;
        }

        AvatarRenderer avatarRenderer;
        AvatarDescription avatarDescription;
        public AvatarDescription Description
        {
            get { return avatarDescription; }
            // Replacing the description also builds a new renderer for it, so the next frame draws
            // the new look.
            set
            {
                avatarDescription = value;
                avatarRenderer = new AvatarRenderer(value, true);
            }
        }
        public AvatarExpression CustomExpression;

        public Vector3 Position { get; set; }
        public float Rotation { get; set; }
        public bool GamerAvatarLoaded { get; set; }
        public string GamerTag { get; set; }
        public float Scale { get; set; }

        public bool isTalking { get; set; }
        public bool SideOfStreet { get; set; }

        private IList<Matrix> currentBoneTransforms;
        /// <summary>
        /// Indexed by AnimationType values 0 to 3, one clip per idle type.
        /// </summary>
        private AvatarAnimation[] idleAnimations = new AvatarAnimation[4];
        
        private AnimationType currentType;
        public enum AnimationType { Idle1, Idle2, Idle3, Idle4};

        public AvatarSingers(Game game)
        {
            GamerAvatarLoaded = false;
            isEnabled = false;
            for (int i = 0; i < idleAnimations.Length; i++)
            {
                // Clips come from the first four AvatarAnimationPreset values, which line up by
                // index with the four AnimationType members.
                idleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }
            PlayRandomIdle();

            // Rotation is in degrees; Update converts it with ToRadians, so 90 becomes about 1.571
            // radians of yaw.
            Rotation = 90;
        }

        
        public void Update(GameTime gameTime, Matrix view, Matrix projection)
        {
            if (isEnabled)
            {
                float yaw = MathHelper.ToRadians(Rotation);
                if (avatarRenderer == null)
                {
                    // Fills both avatarRenderer and avatarDescription through ref, and then a
                    // fresh idle clip is started for the new avatar.
                    LGSE.Avatar.LoadRandomAvatar(ref avatarRenderer, ref avatarDescription, Main.Camera.ProjectionMatrix);
                    PlayRandomIdle();
                }

                if (avatarRenderer != null)
                {
                    // Set up the projection and view matrices.
                    avatarRenderer.Projection = projection;
                    avatarRenderer.View = view;
                    // Fixed scale of 1.2, then yaw about Y, then a move to Position, applied to
                    // each vertex in that order.
                    avatarRenderer.World = Matrix.CreateScale(1.2f) *
                        Matrix.CreateRotationY(yaw) *
                        Matrix.CreateTranslation(Position);
                }

                // Animation
                bool finished = false;
                if (currentType <= AnimationType.Idle4)
                {
                    idleAnimations[(int)currentType].Update(gameTime.ElapsedGameTime, false);
                    currentBoneTransforms = idleAnimations[(int)currentType].BoneTransforms;
                    // The clip is advanced without looping, so it stops at its Length, and
                    // reaching exactly that position counts as finished.
                    if (idleAnimations[(int)currentType].CurrentPosition == idleAnimations[(int)currentType].Length)
                    {
                        finished = true;
                    }
                }

                if (finished)
                {
                    PlayRandomIdle();
                }
            }

        }

        public void Draw(GameTime gameTime)
        {
            if (isEnabled && avatarRenderer != null)
            {
                // Lighting
                avatarRenderer.AmbientLightColor = new Vector3(0.5f); // RGB values between 0 and 1
                avatarRenderer.LightColor = Color.Blue.ToVector3();  // c# type conversion - color to vector3
                avatarRenderer.LightDirection = new Vector3(0.5f, -0.5f, 0.5f);// Normal in terms of unit length

                avatarRenderer.Draw(currentBoneTransforms, CustomExpression);
            }
        }

        private void PlayRandomIdle()
        {
            // Next(4) returns 0 to 3, one of the four idle types, and the chosen clip is rewound
            // so it plays from the start.
            currentType = (AnimationType)GameHelper.Random.Next((int)AnimationType.Idle4 + 1);
            idleAnimations[(int)currentType].CurrentPosition = TimeSpan.Zero;
        }
    }

}
