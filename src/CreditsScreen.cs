using LGSE.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace myChristmas {
    class CreditsScreen : MenuScreen {
        
        
        private Texture2D overlay;
        /// <summary>
        /// start stays true while the screen is shown. Cancel sets it false, so the overlay fades
        /// out.
        /// </summary>
        private bool start = true;
        private float time;

        
        public CreditsScreen()
            : base("Credits") {
                overlay = Main.ScreenManager.Game.Content.Load<Texture2D>(@"Menu/About/Credits_Overlay");
        }
        protected override void OnCancel(PlayerIndex playerIndex) {
            // This returns the camera to the about text close-up.
            Main.Camera.SetTarget(new Vector3(-0.032f, 1.405f, 2.432f), new Vector3(-0.928f, 0.058f, -0.365f));
            Main.isMenuActive = false;
            start = false;
            Main.MusicState = MusicState.MusicMenu;
            base.OnCancel(playerIndex);

        }

        public override void Draw(GameTime gameTime) {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // This puts the screen into "2D mode" so that
            // we can draw our sprites.

            spriteBatch.Begin();

            // Fade the overlay in or out.
            if (start) time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else time -= (float)gameTime.ElapsedGameTime.TotalSeconds * 6;
            // time is kept between 0 and 50. Fading in takes 50 seconds; fading out runs 6 times
            // faster, about 8.3 seconds from full.
            if (time >= 50.0f) time = 50.0f;
            if (time < 0) time = 0;

            // Alpha comes from SmoothStep over time / 50, so time 25 gives the midpoint, 0.5.
            Color color = new Color(1.0f, 1.0f, 1.0f, MathHelper.SmoothStep(0, 1, time / 50.0f));
            spriteBatch.Draw(overlay, new Vector2(0, 0), color);


            // End the 2D mode.
            spriteBatch.End();

            // The base menu draws after the overlay, so its entries appear on top.
            base.Draw(gameTime);
        }

    }
}
