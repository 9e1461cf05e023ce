using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Particles
{
    /// <summary>
    /// What a ParticleSystem's particles look like and how they move.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;

        /// <summary>
        /// How many particles can be alive at once.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// The longest a particle lives.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// 0 gives every particle the whole Duration; 1 gives each between half of it and all of it.
        /// </summary>
        public float DurationRandomness;

        /// <summary>
        /// Start speed across the floor, in a random direction.
        /// </summary>
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;

        /// <summary>
        /// Start speed upward (negative is downward).
        /// </summary>
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        /// <summary>
        /// Acceleration of every particle, per second.
        /// </summary>
        public Vector3 Gravity;

        /// <summary>
        /// Each particle's colour lies between these two.
        /// </summary>
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Spin in radians per second.
        /// </summary>
        public float MinRotateSpeed;
        public float MaxRotateSpeed;

        /// <summary>
        /// Size in world units at birth and at death; a particle grows or shrinks between them.
        /// </summary>
        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
