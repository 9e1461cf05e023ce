// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): sprites and text report what they show to the console controller instead of drawing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        const float Advance = 10f;

        internal SpriteFont()
        {
            LineSpacing = 20;
        }

        public int LineSpacing { get; set; }

        /// <summary>
        /// Gives every character a fixed width of 10, where XNA uses each glyph's width.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            return new Vector2(longest * Advance, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// Reports a named texture's Name to the console controller instead of drawing.
        /// </summary>
        static void Show(Texture2D texture)
        {
            if (!string.IsNullOrEmpty(texture.Name))
                ConsoleController.Show(texture.Name);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Show(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Show(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Show(texture);
        }

        /// <summary>
        /// Text goes to the console controller instead of the screen; blank text is skipped.
        /// </summary>
        static void Show(string text, Color color)
        {
            if (!string.IsNullOrWhiteSpace(text))
                ConsoleController.Show(text + (color != Color.White ? " [" + color + "]" : ""));
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Show(text, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Show(text, color);
        }
    }
}
