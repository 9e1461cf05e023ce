using System;
using System.Collections.Generic;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using CustomAvatarAnimation;

namespace myChristmas {
    /// <summary>
    /// A passer-by walking along the street outside the window. While enabled it walks for 45
    /// seconds, then disables itself until it is enabled again.
    /// </summary>
    class Avatars {

        // Player variables
        private bool _isEnabled;
        private AvatarRenderer avatarRenderer;
        private AvatarDescription avatarDescription;
        private Vector3 position = new Vector3();
        private IList<Matrix> currentBoneTransforms;

        // Custom animations
        private AvatarAnimation[] idleAnimations = new AvatarAnimation[4];
        private CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimationPlayer[1];

        // Custom expressions
        private AvatarExpression customExpression = new AvatarExpression();


        private AnimationType currentType;
        private float walkTime;


        /// <summary>
        /// Which animation should be played?
        /// </summary>
        public enum AnimationType 
        {
            /// <summary>
            /// Idle1.
            /// </summary>
            Idle1,
            /// <summary>
            /// Idle2.
            /// </summary>
            Idle2,
            /// <summary>
            /// Idle3.
            /// </summary>
            Idle3,
            /// <summary>
            /// Idle4.
            /// </summary>
            Idle4,
            /// <summary>
            /// Walk forward.
            /// </summary>
            Walk,
        };


        /// <summary>
        /// The avatar is shown.
        /// </summary>
        public bool isEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        /// <summary>
        /// The avatar's appearance.
        /// </summary>
        public AvatarDescription Description
        {
            // Setting a description replaces the renderer. The avatarDescription field is not
            // updated here.
            set { avatarRenderer = new AvatarRenderer(value); }
        }

        /// <summary>
        /// Walking direction. Yes - entering the house.
        /// </summary>
        public bool Direction
        {
            get;
            set;
        }

        /// <summary>
        /// Walking side in the street. Yes - other side.
        /// </summary>
        public bool SideOfStreet
        {
            get;
            set;
        }


        /// <summary>
        /// Construct an avatar.
        /// </summary>
        /// <param name="game">The game</param>
        public Avatars(Game game)
        {
            // Set variables
            isEnabled = false;

            // Custom animations
            CustomAvatarAnimationData walkData = game.Content.Load<CustomAvatarAnimationData>(@"Avatars/Walk");
            // The walk is slot 0. AnimationType values from Walk onward map onto this array by
            // offset, so index 0 is Walk.
            customAnimations[0] = new CustomAvatarAnimationPlayer(
                walkData.Name,
                walkData.Length,
                walkData.Keyframes);

            // Preset avatar animation
            for (int index = 0; index < idleAnimations.Length; ++index)
            {
                // The slot index is cast to AvatarAnimationPreset, so slot i holds preset value i.
                // Idle1 to Idle4 use slots 0 to 3.
                idleAnimations[index] = new AvatarAnimation((AvatarAnimationPreset)index);
            }

            PlayRandomIdle();
        }

        /// <summary>
        /// Update the avatar.
        /// </summary>
        /// <param name="gameTime">Current game time</param>
        public void Update(GameTime gameTime)
        {
            if (isEnabled)
            {
                // Calculate actual position
                float x = 9f;
                if (SideOfStreet) x = 9;
                else x = 14.2f;
                float rotation;
                if (Direction)
                {
                    // walkTime is the seconds since the walk began. z runs from -14 to 10 over 28
                    // seconds, so at 14 s z is -2. Lerp does not clamp, so from 28 to 45 s the
                    // walker continues past 10.
                    position = new Vector3(x, 0.04f, MathHelper.Lerp(-14, 10, (walkTime / 28)));
                    // The two walking directions use opposite yaw, 180 and 0 degrees.
                    rotation = MathHelper.ToRadians(180);
                }
                else
                {
                    position = new Vector3(x, 0.04f, MathHelper.Lerp(10, -14, (walkTime / 28)));
                    rotation = MathHelper.ToRadians(0);
                }
                // Time is added after the position is computed, so each frame uses the previous
                // frame's elapsed total.
                walkTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // At 45 seconds the walk resets to the start of the street and the walker hides.
                // The renderer is kept, so the next walk reuses the same appearance.
                if (walkTime >= 45)
                {
                    walkTime = 0;
                    isEnabled = false;
                }

                // Load the avatar
                if (avatarRenderer == null)
                {
                    // The avatar is loaded on the first enabled update, and the walk animation
                    // replaces the idle chosen in the constructor.
                    LGSE.Avatar.LoadRandomAvatar(ref avatarRenderer, ref avatarDescription, Main.Camera.ProjectionMatrix);
                    currentType = AnimationType.Walk;
                }


                // If loading left the renderer null, the transforms are skipped and the next
                // update tries again.
                if (avatarRenderer != null)
                {
                    avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
                    avatarRenderer.View = Main.Camera.ViewMatrix;
                    // Scale, then yaw, then translation. Translating last keeps the rotation about
                    // the avatar's own origin.
                    avatarRenderer.World = Matrix.CreateScale(1.0f) *
                                           Matrix.CreateRotationY(rotation) *
                                           Matrix.CreateTranslation(position);
                }

                bool needsReset = false;

                // Update the current animation
                switch (currentType)
                {
                    case AnimationType.Idle1:
                    case AnimationType.Idle2:
                    case AnimationType.Idle3:
                    case AnimationType.Idle4:
                        // Idle animations run without looping, so reaching their end triggers a
                        // new idle.
                        idleAnimations[(int)currentType].Update(gameTime.ElapsedGameTime, false);
                        currentBoneTransforms = idleAnimations[(int)currentType].BoneTransforms;
                        if (idleAnimations[(int)currentType].CurrentPosition == idleAnimations[(int)currentType].Length)
                        {
                            needsReset = true;
                        }
                        break;
                    case AnimationType.Walk:
                        // The walk loops for as long as the walker is enabled.
                        customAnimations[0].Update(gameTime.ElapsedGameTime, true);
                        currentBoneTransforms = customAnimations[0].BoneTransforms;
                        break;
                    default:
                        int animationIndex = (int)currentType - (int)AnimationType.Walk;
                        customAnimations[animationIndex].Update(gameTime.ElapsedGameTime, false);
                        currentBoneTransforms = customAnimations[animationIndex].BoneTransforms;
                        if (customAnimations[animationIndex].CurrentPosition == customAnimations[animationIndex].Length)
                        {
                            needsReset = true;
                        }

                        break;
                }

                if (needsReset)
                {
                    // Play random idle animation
                    PlayRandomIdle();
                }
            }
        }

        /// <summary>
        /// Draw the avatar.
        /// </summary>
        /// <param name="gameTime">Current game time</param>
        public void Draw(GameTime gameTime)
        {
            if (isEnabled)
            {
                if (avatarRenderer != null)
                {
                    avatarRenderer.AmbientLightColor = new Vector3(0.2f);
                    avatarRenderer.LightColor = Color.Blue.ToVector3();
                    avatarRenderer.LightDirection = new Vector3(-1, -.5f, .5f);
                    
                    // This draws with the bone transforms stored by the last Update.
                    avatarRenderer.Draw(currentBoneTransforms, customExpression);
                }
            }
        }


        /// <summary>
        /// Play a random idle animation.
        /// </summary>
        private void PlayRandomIdle()
        {
            // This picks an idle at random and rewinds it so it plays from the start.
            currentType = (AnimationType)GameHelper.Random.Next((int)AnimationType.Idle4 + 1);

            idleAnimations[(int)currentType].CurrentPosition = TimeSpan.Zero;
        }


        /// <summary>
        /// Play the specified custom animation.
        /// </summary>
        /// <param name="animationIndex">The custom animation to play</param>
        private void PlayOtherAnimation(int animationIndex)
        {
            // The index must fall within customAnimations. It becomes the AnimationType at Walk
            // plus the index.
            if ((animationIndex < 0) || (animationIndex >= customAnimations.Length))
            {
                throw new ArgumentOutOfRangeException("animationIndex");
            }

            customAnimations[animationIndex].CurrentPosition = TimeSpan.Zero;
            currentType = (AnimationType)((int)AnimationType.Walk + animationIndex);
        }
    }
}
