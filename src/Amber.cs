/*
 * Configures the amber spark particle system by filling in its settings only; the ParticleSystem
 * base handles emitting and drawing, and Fireplace adds the particles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;

namespace myChristmas
{
    class Amber : ParticleSystem
    {
        public Amber(Game game, ContentManager content)
            : base(game, content)
        {
        }

        #region InitializeSettings

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Fireplace/Particles/Amber";
            settings.MaxParticles = 30;
            settings.Duration = System.TimeSpan.FromSeconds(7);
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.07f;
            settings.MinVerticalVelocity = 0.04f;
            settings.MaxVerticalVelocity = 0.09f;
            // Gravity points up along positive Y, so sparks speed up as they rise instead of
            // falling.
            settings.Gravity = new Vector3(0, 0.35f, 0);
            settings.MinColor = new Color(255, 255, 255, 200);
            settings.MaxColor = new Color(255, 255, 255, 255);
            settings.MinStartSize = 0.007f;
            settings.MaxStartSize = 0.013f;
            settings.MinEndSize = 0.015f;
            settings.MaxEndSize = 0.02f;
            // SourceAlpha with One blends additively: each spark adds its light to what is behind
            // it, so overlapping sparks get brighter.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }

        #endregion
    }
}
