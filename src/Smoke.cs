using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;
using System;

namespace myChristmas
{
    class Smoke : ParticleSystem
    {
        public Smoke(Game game, ContentManager content)
            : base(game, content)
        {

        }

        /// <summary>
        /// Set the particle settings
        /// </summary>
        /// <param name="settings">Settings to initialize</param>
        protected override void InitializeSettings(ParticleSettings settings)
        {
			
            settings.TextureName = "Fireplace/Particles/Smoke";

            // At most 14 particles exist at once; emitting more while the limit is reached has no
            // effect until older particles expire.
            settings.MaxParticles = 14;

            // Particles live about 4 seconds, and DurationRandomness of 1 lets each lifetime vary
            // around that value.
            settings.Duration = TimeSpan.FromSeconds(4);

            settings.DurationRandomness = 1;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.07f;

            // The starting vertical speed is always positive, and the upward gravity below keeps
            // the smoke rising.
            settings.MinVerticalVelocity = 0.04f;
            settings.MaxVerticalVelocity = 0.09f;

            // Set gravity which will pull upwards on the flames
            settings.Gravity = new Vector3(0, 0.25f, 0);

            // Start off fairly opaque.
            settings.MinColor = new Color(0, 0, 0, 50);
            // The alpha range is 50 to 200, so each particle starts partly transparent.
            settings.MaxColor = new Color(255, 255, 255, 200);

            // Ramp up to a very large size.
            settings.MinStartSize = 0.01f;
            // The size grows from 0.01 to 0.1 at birth up to 1 to 1.5 at death, so the smoke
            // spreads as it rises.
            settings.MaxStartSize = 0.1f;

            settings.MinEndSize = 1;
            settings.MaxEndSize = 1.5f;

            // Use additive blending.
			settings.SourceBlend = Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha;
            // With a SourceAlpha/One blend, overlapping particles brighten what is behind them and
            // never darken it.
            settings.DestinationBlend = Blend.One;
        }
		
		    
    }
}
