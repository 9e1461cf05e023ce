using System;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace myChristmas.Screens
{
    /// <summary>
    /// Shows that a network operation is running and reports when it has finished.
    /// </summary>
    class NetworkBusyScreen : GameScreen
    {
        readonly IAsyncResult asyncResult;

        /// <summary>
        /// A null operation (one that failed to start) counts as finished at once.
        /// </summary>
        public NetworkBusyScreen(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        /// <summary>
        /// Once the operation has completed, exits and raises OperationCompleted, only once.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsExiting && (asyncResult == null || asyncResult.IsCompleted))
            {
                ExitScreen();
                if (OperationCompleted != null)
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            string message = Resources.NetworkBusy;
            Vector2 size = font.MeasureString(message);
            Vector2 position = new Vector2(640 - size.X / 2, 360 - size.Y / 2);

            spriteBatch.Begin();
            spriteBatch.Draw(ScreenManager.BlankTexture,
                             new Rectangle((int)position.X - 32, (int)position.Y - 16, (int)size.X + 64, (int)size.Y + 32),
                             new Color(0, 0, 0, (byte)(TransitionAlpha * 200 / 255)));
            spriteBatch.DrawString(font, message, position, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }
    }
}
