using LGSE.Screens;
using Microsoft.Xna.Framework;

namespace myChristmas {
    // Empty screen that hides the menu until cancelled.
    class HideScreen : MenuScreen {

        public HideScreen() : base("") {
        }

        /// <summary>
        /// Cancel clears the flag set when this screen was opened, then closes it.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex) {
            Main.isMenuActive = false;
            base.OnCancel(playerIndex);
        }
    }
}
