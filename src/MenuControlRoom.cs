/*
 * Checks the globally selected feature on every Update and, on the first Update after it changes,
 * pushes the matching menu screen onto the shared screen manager for the controlling player. Only
 * the last seen feature is kept, so a screen is added once per change rather than once per frame.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using LGSE.Helpers;

#endregion

namespace myChristmas
{
    /// <summary>
    /// Opens the menu screen that belongs to the
    /// currently selected feature when the selection changes
    /// </summary>
    public class MenuControlRoom
    {
        /// <summary>
        /// Starts as Fireplace, so no screen is added while the selection stays at Fireplace; the
        /// first change away from it adds the new feature's screen.
        /// </summary>
        Feature previous = Feature.Fireplace;

        #region Initialization

        /// <summary>
        /// The game argument is not used; the class keeps no reference to it.
        /// </summary>
        public MenuControlRoom(Game game)
        {
        }

        public void Update(GameTime gameTime)
        {
            if (Main.SelectedFeature != previous)
            {
                switch (Main.SelectedFeature)
                {
                    case Feature.About:
                        Main.ScreenManager.AddScreen(new AboutScreen(), GameHelper.ControllingPlayer.Value);
                        break;
                    case Feature.Clock:
                        Main.ScreenManager.AddScreen(new ClockScreen(), GameHelper.ControllingPlayer.Value);
                        break;
                    case Feature.Fireplace:
                        Main.ScreenManager.AddScreen(new FireplaceScreen(), GameHelper.ControllingPlayer.Value);
                        break;
                    case Feature.Tree:
                        Main.ScreenManager.AddScreen(new TreeScreen(), GameHelper.ControllingPlayer.Value);
                        break;
                    case Feature.Music:
                        Main.ScreenManager.AddScreen(new MusicScreen(), GameHelper.ControllingPlayer.Value);
                        break;
                    case Feature.Door:
                        Main.ScreenManager.AddScreen(new DoorScreen(), GameHelper.ControllingPlayer.Value);
                        break;
                }
            }
            // Recorded after the switch, so a feature with no case, or an unchanged selection,
            // adds nothing until the selection changes again.
            previous = Main.SelectedFeature;
        }
        #endregion
    }
}
