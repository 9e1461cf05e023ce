/*
 * Fireplace entry of the menu: passes its text asset to MenuText, places the entry at the origin
 * and sets its camera targets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace myChristmas {
    class MenuFireplaceText : MenuText {
        /// <summary>
        /// Construct the fireplace text. 
        /// </summary>
        /// <param name="game">The game</param>
        public MenuFireplaceText(Game game)
            : base(game, @"Menu/Text/Fireplace") {
            // Set target position
            Position = new Vector3(0);
            // Unlike the About text, this entry starts out selected.
            isSelected = true;

            // Set target camera
            cameraSelectedPosition = new Vector3(0.346f, 1.948f, 4.38f);
            // Each target is a camera position followed by a look-at vector.
            cameraSelectedLookAt = new Vector3(0.009f, -0.193f, -0.981f);
            cameraCloseUp = new Vector3(0.154f, 0.917f, 1.202f);
            cameraCloseUpLookAt = new Vector3(0, 0.1f, -0.994f);
        }
    }
}
