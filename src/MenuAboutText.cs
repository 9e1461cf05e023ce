/*
 * About entry of the menu: passes the About text asset to MenuText and sets the camera targets
 * used when this entry is selected or viewed close up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace myChristmas {
    class MenuAboutText : MenuText {
        /// <summary>
        /// Construct the about text. 
        /// </summary>
        /// <param name="game">The game</param>
        public MenuAboutText(Game game)
            : base(game, @"Menu/Text/About") {
            // Set target camera
            cameraSelectedPosition = new Vector3(0.346f, 1.948f, 4.38f);
            cameraSelectedLookAt = new Vector3(-0.478f, -0.172f, -0.86f);
            // This close-up pair equals the target CreditsScreen restores when it is cancelled.
            cameraCloseUp = new Vector3(-0.032f, 1.405f, 2.432f);
            cameraCloseUpLookAt = new Vector3(-0.928f, 0.058f, -0.365f);
        }
    }
}
