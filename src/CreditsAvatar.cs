using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace myChristmas {
    /// <summary>
    /// An avatar figure placed in the credits scene at a small scale.
    /// </summary>
    class CreditsAvatar {

        // Player variables
        private AvatarDescription avatarDesc;
        private AvatarRenderer avatarRenderer;
        private AvatarAnimation avatarAnimation;

        /// <summary>
        /// Construct an avatar for creditsScreen.
        /// </summary>
        /// <param name="avatarDescription">byte[] that specifies the avatar look. use Avatars to save in a byte array</param>
        /// <param name="preset">what type of animation should be played</param>
        public CreditsAvatar(byte[] avatarDescription, AvatarAnimationPreset preset) {
            // Load avatars
            if (avatarDescription != null) {
                // A null description gives a random look.
                avatarDesc = new AvatarDescription(avatarDescription);
            } else {
                avatarDesc = AvatarDescription.CreateRandom();
            }
            // true asks for the loading effect while the avatar loads.
            avatarRenderer = new AvatarRenderer(avatarDesc, true);
            avatarAnimation = new AvatarAnimation(preset);
        }

        public Vector3 Position {
            get;
            set;
        }
        public Vector3 Rotation {
            get;
            set;
        }

        public bool isVisible {
            get;
            set;
        }

        /// <summary>
        /// Update the avatar.
        /// </summary>
        public void Update() {
            // Scale 0.13. Rotation is in radians: Y is yaw, X is pitch, Z is roll.
            avatarRenderer.World = Matrix.CreateScale(0.13f) *
                                   Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                                   Matrix.CreateTranslation(Position);
            avatarRenderer.Projection = Main.Camera.ProjectionMatrix;
            avatarRenderer.View = Main.Camera.ViewMatrix;
        }

        /// <summary>
        /// Draw the avatar.
        /// </summary>
        /// <param name="gameTime">Current game time</param>
        public void Draw(GameTime gameTime) {
            // The looping animation advances only once the avatar is loaded, and only when Draw
            // runs.
            if (avatarRenderer.IsLoaded) {
                avatarAnimation.Update(gameTime.ElapsedGameTime, true);
            }

            avatarRenderer.AmbientLightColor = new Vector3(0.25f);
            avatarRenderer.LightColor = Color.BurlyWood.ToVector3();
            avatarRenderer.LightDirection = new Vector3(-0.1f, 0.2f, 0.2f);


            // Lights are set and the animation advances even when hidden; only the draw call is
            // skipped.
            if (isVisible)
                avatarRenderer.Draw(avatarAnimation.BoneTransforms, avatarAnimation.Expression);
        }
    }
}
