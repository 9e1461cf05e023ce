/*
 * Configures a snowfall particle system: up to 3500 slowly falling, nearly white flakes on the
 * Chrona texture, each living around nine seconds, drawn with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;


namespace myChristmas
{
    class SnowParticleSystem : ParticleSystem
    {
        public SnowParticleSystem( Game game, ContentManager content )
          : base( game, content )
        {
        }



        protected override void InitializeSettings( ParticleSettings settings )
        {
            settings.TextureName = "Chrona";

            settings.MaxParticles = 3500;


            settings.Duration = TimeSpan.FromSeconds( 9 );

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = .1f;

            settings.MinVerticalVelocity = -.1f;
            settings.MaxVerticalVelocity = -.25f;

            settings.Gravity = new Vector3( 0, -.1f, 0 );

            // Alpha ranges from 200 to 255, so flakes differ slightly in opacity.
            settings.MinColor = new Color( 255, 255, 255, 200 );
            settings.MaxColor = new Color( 255, 255, 255, 255 );

            // The start and end size ranges are the same, so flakes stay about the same size over
            // their lives.
            settings.MinStartSize = .04f;
            settings.MaxStartSize = .06f;

            settings.MinEndSize = .04f;
            settings.MaxEndSize = .06f;

            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
