// Small working replacement for the outside CustomAvatarAnimation library: an animation's name, length and keyframes.
using System;
using System.Collections.Generic;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationData
    {
        private CustomAvatarAnimationData()
        {
            Keyframes = new List<Keyframe>();
        }

        public string Name { get; private set; }
        public TimeSpan Length { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }
    }
}
