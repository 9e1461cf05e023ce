using LGSE.Helpers;
using LGSE.Screens;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace myChristmas {
    class ChristmasCarolsScreen : MenuScreen {

        /// <summary>
        /// Constructor.
        /// </summary>
        public ChristmasCarolsScreen() : base("Play Christmas Carols") {
        }

        /// <summary>
        /// Return to the music menu when the screen is cancelled.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex) {
            Main.isMenuActive = false;

            // Same camera target as MyMusicScreen and LookOutsideScreen.
            Main.Camera.SetTarget(new Vector3(1.9f, 1.6f, 1.516f), new Vector3(0.939f, -0.087f, -0.334f));
            // MusicState goes back to MusicMenu before the base cancel closes the screen.
            Main.MusicState = MusicState.MusicMenu;

            base.OnCancel(playerIndex);
        }
    }
}
