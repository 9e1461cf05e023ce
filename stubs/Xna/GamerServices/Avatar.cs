// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): avatars; renderers draw nothing, preset animations advance.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Wave
    }

    public enum AvatarMouth
    {
        Neutral,
        Happy,
        PhoneticAi,
        PhoneticDth,
        PhoneticEe,
        PhoneticFv,
        PhoneticL,
        PhoneticO,
        PhoneticW
    }

    public enum AvatarEye
    {
        Neutral,
        Happy,
        Blink
    }

    public struct AvatarExpression
    {
        public AvatarMouth Mouth { get; set; }
        public AvatarEye LeftEye { get; set; }
        public AvatarEye RightEye { get; set; }
    }

    public class AvatarDescription
    {
        static readonly Random random = new Random();

        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[1021];
            lock (random)
            {
                random.NextBytes(data);
            }
            return new AvatarDescription(data);
        }
    }

    public class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription avatarDescription) { }
        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect) { }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }
        /// <summary>
        /// This is always true here, while XNA's renderer reports false until the avatar's assets
        /// have loaded.
        /// </summary>
        public bool IsLoaded { get { return true; } }

        public void Draw(IList<Matrix> bones, AvatarExpression expression) { }
    }

    public class AvatarAnimation
    {
        static readonly ReadOnlyCollection<Matrix> bindPose = Enumerable.Repeat(Matrix.Identity, 71).ToList().AsReadOnly();

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            // Lengths are made up from the preset's index (Wave, index 4, gives 8 seconds), where
            // XNA takes them from the animation data.
            Length = TimeSpan.FromSeconds(4 + (int)animationPreset);
        }

        public TimeSpan Length { get; private set; }
        public TimeSpan CurrentPosition { get; set; }
        /// <summary>
        /// Bones never move: every transform is the identity matrix, whatever the position.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms { get { return bindPose; } }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            if (loop)
            {
                position = TimeSpan.FromTicks(position.Ticks % Length.Ticks);
            }
            else if (position > Length)
            {
                position = Length;
            }
            CurrentPosition = position;
        }
    }
}
