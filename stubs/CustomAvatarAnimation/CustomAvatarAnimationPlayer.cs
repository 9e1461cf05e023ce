// Small working replacement for the outside CustomAvatarAnimation library: plays keyframes on the 71 avatar bones.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationPlayer
    {
        const int BoneCount = 71;

        List<Keyframe> keyframes;
        Matrix[] boneTransforms = new Matrix[BoneCount];
        TimeSpan currentPosition;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            Length = length;
            this.keyframes = keyframes;
            BoneTransforms = new ReadOnlyCollection<Matrix>(boneTransforms);
            CurrentPosition = TimeSpan.Zero;
        }

        public TimeSpan Length { get; private set; }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                currentPosition = value;
                UpdateBoneTransforms();
            }
        }

        /// <summary>
        /// Moves on by elapsed; past Length it wraps when looping (if Length is above zero), else stops at Length.
        /// </summary>
        public void Update(TimeSpan elapsed, bool loop)
        {
            TimeSpan position = currentPosition + elapsed;
            if (position >= Length)
            {
                if (loop && Length > TimeSpan.Zero)
                    position = TimeSpan.FromTicks(position.Ticks % Length.Ticks);
                else
                    position = Length;
            }
            CurrentPosition = position;
        }

        // Keyframes are in time order: each bone takes its last keyframe at or before the current position.
        void UpdateBoneTransforms()
        {
            for (int i = 0; i < BoneCount; i++)
                boneTransforms[i] = Matrix.Identity;
            foreach (Keyframe keyframe in keyframes)
            {
                if (keyframe.Time > currentPosition)
                    break;
                boneTransforms[keyframe.Bone] = keyframe.Transform;
            }
        }
    }
}
