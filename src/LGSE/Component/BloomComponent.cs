using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Component
{
    /// <summary>
    /// The bloom post-process, a glow around the bright parts of the scene drawn so far.
    /// The game calls Draw itself at the point in its frame where the glow belongs.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        const int blurSamples = 15;

        SpriteBatch spriteBatch;
        Effect extractEffect;
        Effect blurEffect;
        Effect combineEffect;
        ResolveTexture2D sceneTexture;
        RenderTarget2D target1;
        RenderTarget2D target2;

        public BloomComponent(Game game)
            : base(game)
        {
            Settings = BloomSettings.PresetSettings[0];
        }

        public BloomSettings Settings { get; set; }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            extractEffect = Game.Content.Load<Effect>("Effects/BloomExtract");
            blurEffect = Game.Content.Load<Effect>("Effects/GaussianBlur");
            combineEffect = Game.Content.Load<Effect>("Effects/BloomCombine");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            sceneTexture = new ResolveTexture2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);
            // The glow is made at half size, which is cheaper and widens the blur.
            target1 = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, 1, pp.BackBufferFormat);
            target2 = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, 1, pp.BackBufferFormat);
        }

        /// <summary>
        /// Copies the back buffer, keeps what is brighter than the threshold, blurs that across
        /// and then down, and draws it back over the scene with the settings' intensities and
        /// saturations.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.ResolveBackBuffer(sceneTexture);

            extractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
            DrawPass(sceneTexture, target1, extractEffect);

            SetBlur(1f / target1.Width, 0);
            DrawPass(target1.GetTexture(), target2, blurEffect);
            SetBlur(0, 1f / target1.Height);
            DrawPass(target2.GetTexture(), target1, blurEffect);

            combineEffect.Parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            combineEffect.Parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            combineEffect.Parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            combineEffect.Parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
            combineEffect.Parameters["BaseTexture"].SetValue(sceneTexture);
            DrawPass(target1.GetTexture(), null, combineEffect);
        }

        /// <summary>
        /// Draws the texture over the whole target (the back buffer when null) through the effect.
        /// </summary>
        void DrawPass(Texture2D texture, RenderTarget2D target, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(0, target);
            int width = target != null ? target.Width : sceneTexture.Width;
            int height = target != null ? target.Height : sceneTexture.Height;

            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }

        /// <summary>
        /// Gaussian weights (deviation BlurAmount) for samples a texel apart either side of the
        /// centre along (dx, dy), normalised to sum to one.
        /// </summary>
        void SetBlur(float dx, float dy)
        {
            float[] weights = new float[blurSamples];
            Vector2[] offsets = new Vector2[blurSamples];
            float sigma = Settings.BlurAmount;
            float total = 0;
            for (int i = 0; i < blurSamples; i++)
            {
                int n = i - blurSamples / 2;
                weights[i] = (float)Math.Exp(-(n * n) / (2 * sigma * sigma));
                offsets[i] = new Vector2(dx * n, dy * n);
                total += weights[i];
            }
            for (int i = 0; i < blurSamples; i++)
                weights[i] /= total;

            blurEffect.Parameters["SampleWeights"].SetValue(weights);
            blurEffect.Parameters["SampleOffsets"].SetValue(offsets);
        }
    }
}
