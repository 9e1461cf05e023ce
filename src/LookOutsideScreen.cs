/*
 * Title-less menu screen that, on cancel, clears the menu-active flag and aims the camera at the
 * same target the carols and my-music screens restore.
 */
using LGSE.Screens;
using Microsoft.Xna.Framework;
namespace myChristmas {
    // Look outside text to return to menu from cameramode.
    class LookOutsideScreen : MenuScreen {

        public LookOutsideScreen() : base("") {
        }

        protected override void OnCancel(PlayerIndex playerIndex) {
            Main.isMenuActive = false;
            Main.Camera.SetTarget(new Vector3(1.9f, 1.6f, 1.516f), new Vector3(0.939f, -0.087f, -0.334f));
            base.OnCancel(playerIndex);

        }
    }
}
