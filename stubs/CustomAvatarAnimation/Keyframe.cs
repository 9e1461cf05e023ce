// Small working replacement for the outside CustomAvatarAnimation library: one bone's transform at one time.
using System;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }
    }
}
