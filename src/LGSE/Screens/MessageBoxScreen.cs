/*
 * Shows a message box that the controlling player closes with select or cancel. The message, and
 * optionally a line of usage text, are centred together on a translucent dark box. Only select
 * raises Accepted, which carries the index of the player who pressed it, and this happens before
 * ExitScreen. Cancel closes the box without raising anything.
 */
using System;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Screens
{
    /// <summary>
    /// A message the player accepts (A) or cancels (B).
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        const string usageText = "A button = OK, B button = cancel";

        readonly string message;
        /// <summary>
        /// When false, Draw neither measures nor draws the usage line, so the box fits the message
        /// alone.
        /// </summary>
        readonly bool includeUsageText;

        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            this.message = message;
            this.includeUsageText = includeUsageText;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // The null check skips the raise when no handler is attached. The screen exits
                // whether or not anyone listened.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        /// <summary>
        /// The message centred on a dark box, with the usage text under it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            SpriteFont helpFont = ScreenManager.HelpFont;

            Vector2 messageSize = font.MeasureString(message);
            Vector2 usageSize = includeUsageText ? helpFont.MeasureString(usageText) : Vector2.Zero;
            // The box fits the wider of the two lines, with their heights stacked. A 300×40
            // message over 250×20 usage text gives a 300×60 block at (490, 330), whose centre is
            // (640, 360).
            float width = Math.Max(messageSize.X, usageSize.X);
            float height = messageSize.Y + usageSize.Y;
            Vector2 position = new Vector2(640 - width / 2, 360 - height / 2);

            spriteBatch.Begin();
            // The background pads the block by 32 sideways and 16 vertically. Its alpha reaches
            // 200 of 255 when TransitionAlpha is 255.
            spriteBatch.Draw(ScreenManager.BlankTexture,
                             new Rectangle((int)position.X - 32, (int)position.Y - 16, (int)width + 64, (int)height + 32),
                             new Color(0, 0, 0, (byte)(TransitionAlpha * 200 / 255)));
            // Each line is centred on x = 640 by its own width, so the narrower line sits inside
            // the box width.
            spriteBatch.DrawString(font, message, new Vector2(640 - messageSize.X / 2, position.Y),
                                   new Color(255, 255, 255, TransitionAlpha));
            if (includeUsageText)
            {
                // The usage line starts directly below the message, at position.Y plus the
                // message's measured height.
                spriteBatch.DrawString(helpFont, usageText, new Vector2(640 - usageSize.X / 2, position.Y + messageSize.Y),
                                       new Color(255, 255, 255, TransitionAlpha));
            }
            spriteBatch.End();
        }
    }
}
