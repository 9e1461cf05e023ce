using LGSE.Helpers;
using LGSE.Screens;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;

namespace myChristmas {
    class MyMusicScreen : MenuScreen {

        /// <summary>
        /// Constructor.
        /// </summary>
        public MyMusicScreen() : base("Play My Music") {
        }

        /// <summary>
        /// Return to the music menu when the screen is cancelled.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex) {
            Main.isMenuActive = false;
            Main.Camera.SetTarget(new Vector3(1.9f, 1.6f, 1.516f), new Vector3(0.939f, -0.087f, -0.334f));
            // Leaving resets MusicState to MusicMenu, undoing the CustomMusic state set when this
            // screen was opened.
            Main.MusicState = MusicState.MusicMenu;

            base.OnCancel(playerIndex);
        }
    }
}
