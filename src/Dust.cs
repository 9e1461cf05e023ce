/*
 * Configures a sparse dust particle effect: at most three faint white particles at a time, each
 * sinking slowly while growing several times larger, drawn with additive blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;
using System;

namespace myChristmas
{
    class Dust : ParticleSystem
    {
        public Dust(Game game, ContentManager content)
            : base(game, content)
        {

        }

        /// <summary>
        /// Set the particle settings
        /// </summary>
        /// <param name="settings">Settings to initialize</param>
        protected override void InitializeSettings(ParticleSettings settings)
        {
			
            settings.TextureName = "Fireplace/Particles/dust";

            // Caps how many dust particles are alive together.
            settings.MaxParticles = 3;

            settings.Duration = TimeSpan.FromSeconds(7);

            settings.DurationRandomness = 1;


            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.0f;

            // Min and max are equal, so every particle starts with the same downward speed.
            settings.MinVerticalVelocity = -0.15f;
            settings.MaxVerticalVelocity = -0.15f;

            // Set gravity which will pull downwards on the dust
            settings.Gravity = new Vector3(0, -0.17f, 0);

            // Alpha ranges from 0 to 53 out of 255, keeping the dust faint.
            settings.MinColor = new Color(255, 255, 255, 0);
            settings.MaxColor = new Color(255, 255, 255, 53);

            // Ramp up to a very large size.
            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 0.7f;

            // End sizes of 2.5–3 against start sizes of 0.5–0.7 let each particle swell about four
            // to five times.
            settings.MinEndSize = 2.5f;
            settings.MaxEndSize = 3;

            // Use additive blending.
			settings.SourceBlend = Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha;
            // SourceAlpha with One adds colour onto the scene, so the dust can only brighten what
            // lies behind it.
            settings.DestinationBlend = Blend.One;
        }
		
		    
    }
}
