/*
 * Drives the main room view by updating and drawing the room and clock and moving a highlight
 * among six features with the controller's left and right input. It points the camera at the
 * highlighted feature and combines the highlight with each menu's active flag to set the global
 * selected feature. Update runs the room and clock every frame but skips navigation and menus
 * while the start menu or singing is shown. The highlight moves only when no screen-manager screen
 * is active. Each menu text supplies the camera position and look-at for its feature.
 */
#region Using Statements
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using LGSE.Helpers;
#endregion

namespace myChristmas
{
    public class MainScene
    {
        /// <summary>
        /// Starts on Fireplace; SetSelectedFeature reads it on every Update to decide which menu
        /// text is selected.
        /// </summary>
        public Feature highlightedFeature = Feature.Fireplace;

        Room mainRoom;
        Clock clock;

        SpriteBatch spriteBatch;

        MenuFireplaceText menuFireplaceText;
        MenuTreeText menuTreeText;
        MenuClockText menuClockText;
        MenuMusicText menuMusicText;
        public MenuDoorText menuDoorText;
        MenuAboutText menuAboutText;

        /// <summary>
        /// Menu List
        /// </summary>
        public List<MenuText> menuTextList = new List<MenuText>(); 

        public MainScene(Game game)
        {
            mainRoom = new Room(game);

            clock = new Clock(game);

            menuFireplaceText = new MenuFireplaceText(game);
            menuTreeText = new MenuTreeText(game);
            menuClockText = new MenuClockText(game);
            menuMusicText = new MenuMusicText(game);
            menuDoorText = new MenuDoorText(game);
            menuAboutText = new MenuAboutText(game);

            // The list holds the same six objects as the fields: Update and ResetMenus reach each
            // menu through the list, while SetTargetForCameraMovement and SetSelectedFeature use
            // the fields.
            menuTextList.Add(menuFireplaceText);
            menuTextList.Add(menuTreeText);
            menuTextList.Add(menuClockText);
            menuTextList.Add(menuMusicText);
            menuTextList.Add(menuDoorText);
            menuTextList.Add(menuAboutText);

            spriteBatch = new SpriteBatch(game.GraphicsDevice);
        }

        public void Update(GameTime gameTime, MenuControlRoom menuControlRoom)
        {
            mainRoom.Update(gameTime);

            clock.Update(gameTime);

            // The room and clock keep animating above, but navigation and menu updates pause while
            // the start menu or singing is showing.
            if (!Main.isShowingStartMenu && !Main.isSinging)
            {
                // highlight features
                if (isNoMenuActive())
                {
                    // Fires on a new D-pad press or when the stick crosses -0.5 this frame (last
                    // above, current below), so holding the stick moves only one step. The
                    // non-short-circuit | evaluates both sides, so ControllingPlayer must have a
                    // value even for a D-pad press.
                    if (Main.InputState.IsNewButtonPress(Buttons.DPadLeft, GameHelper.ControllingPlayer) |
                        (Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X < -0.5f &&
                        Main.InputState.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X > -0.5f))
                    {
                        // Stepping past either end stops there: below About stays About, and past
                        // Door stays Door.
                        highlightedFeature--;
                        if (highlightedFeature < Feature.About)
                            highlightedFeature = Feature.About;
                        if (highlightedFeature > Feature.Door)
                            highlightedFeature = Feature.Door;
                        SetTargetForCameraMovement(highlightedFeature);
                    }
                    // Mirror of the left check, with the stick crossing 0.5 upward.
                    if (Main.InputState.IsNewButtonPress(Buttons.DPadRight, GameHelper.ControllingPlayer) |
                        (Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X > 0.5f &&
                        Main.InputState.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.X < 0.5f))
                    {
                        // The result is clamped to the About-to-Door range, and the camera is then
                        // given that feature's target.
                        highlightedFeature++;
                        if (highlightedFeature < Feature.About)
                            highlightedFeature = Feature.About;
                        if (highlightedFeature > Feature.Door)
                            highlightedFeature = Feature.Door;
                        SetTargetForCameraMovement(highlightedFeature);
                    }
                }

                foreach (MenuText menuText in menuTextList)
                {
                    menuText.Update(gameTime);
                }

                // Runs after the menu texts have updated, so SetSelectedFeature sees their state
                // from this frame.
                SetSelectedFeature();
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw control room
            mainRoom.Draw(gameTime);

            // Clock
            clock.Draw(gameTime);
        }

        /// <summary>
        /// Returns true only when no screen from the screen manager reports IsActive, which
        /// includes the case of no screens at all.
        /// </summary>
        private bool isNoMenuActive()
        {
            foreach (LGSE.ScreenManager.GameScreen screen in Main.ScreenManager.GetScreens())
            {
                if (screen.IsActive)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetTargetForCameraMovement(Feature feature)
        {
            // Each feature maps to its menu text's camera position and look-at; any other value,
            // such as None, leaves the camera target unchanged.
            switch (feature)
            {
                case Feature.About :
                    Main.Camera.SetTarget(menuAboutText.cameraSelectedPosition, menuAboutText.cameraSelectedLookAt);
                    break;
                case Feature.Clock:
                    Main.Camera.SetTarget(menuClockText.cameraSelectedPosition, menuClockText.cameraSelectedLookAt);
                    break;
                case Feature.Fireplace:
                    Main.Camera.SetTarget(menuFireplaceText.cameraSelectedPosition, menuFireplaceText.cameraSelectedLookAt);
                    break;
                case Feature.Tree:
                    Main.Camera.SetTarget(menuTreeText.cameraSelectedPosition, menuTreeText.cameraSelectedLookAt);
                    break;
                case Feature.Music:
                    Main.Camera.SetTarget(menuMusicText.cameraSelectedPosition, menuMusicText.cameraSelectedLookAt);
                    break;
                case Feature.Door:
                    Main.Camera.SetTarget(menuDoorText.cameraSelectedPosition, menuDoorText.cameraSelectedLookAt);
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Clears both the active and selected flags on all six menu texts.
        /// </summary>
        public void ResetMenus()
        {
            foreach (MenuText menuText in menuTextList)
            {
                menuText.isActive = false;
                menuText.isSelected = false;
            }
        }

        public void SetSelectedFeature()
        {
            // Everything is cleared first so that exactly one menu text at most is selected
            // afterwards, and SelectedFeature stays None unless the highlighted menu is active.
            Main.SelectedFeature = Feature.None;
            foreach (MenuText menuText in menuTextList)
            {
                menuText.isSelected = false;
            }
            // Highlighting alone only marks a menu as selected. For example, with Tree highlighted
            // and menuTreeText.isActive false, Tree is selected but Main.SelectedFeature stays
            // None. Values outside the six features select nothing.
            switch (highlightedFeature)
            {
                
                case Feature.About:
                    menuAboutText.isSelected = true;
                    if (menuAboutText.isActive)
                    {
                        Main.SelectedFeature = Feature.About;
                    }
                    break;
                case Feature.Fireplace:
                    menuFireplaceText.isSelected = true;
                    if (menuFireplaceText.isActive)
                    {
                        Main.SelectedFeature = Feature.Fireplace;
                    }
                    break;
                case Feature.Tree:
                    menuTreeText.isSelected = true;
                    if (menuTreeText.isActive)
                    {
                        Main.SelectedFeature = Feature.Tree;
                    }
                    break;
                case Feature.Clock :
                    menuClockText.isSelected = true;
                    if (menuClockText.isActive)
                    {
                        Main.SelectedFeature = Feature.Clock;
                    }
                    break;
                case Feature.Music :
                    menuMusicText.isSelected = true;
                    if (menuMusicText.isActive)
                    {
                        Main.SelectedFeature = Feature.Music;
                    }
                    break;
                case Feature.Door :
                    menuDoorText.isSelected = true;
                    if (menuDoorText.isActive)
                    {
                        Main.SelectedFeature = Feature.Door;
                    }
                    break;
                default :
                    break;
            }
        }
    }
}
