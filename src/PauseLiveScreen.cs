using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LGSE.Helpers;

namespace myChristmas {
    /// <summary>
    /// Pause menu for options when dealing with Live.
    /// </summary>
    class PauseLiveScreen : LGSE.Screens.MenuScreen {
        /// <summary>
        /// Kept as a field so the toggle handler can rewrite its label.
        /// </summary>
        private LGSE.ScreenManager.MenuEntry menuShowGamerTags;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseLiveScreen() : base("") {
            // With no session the menu gets no entries at all.
            if (Main.Live.NetworkSession != null) {
                LGSE.ScreenManager.MenuEntry menuHide = new LGSE.ScreenManager.MenuEntry("Hide");
                menuHide.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuHide_Selected);

                // The host gets End Session and everyone else gets Leave Session, never both.
                if (Main.Live.NetworkSession.IsHost) {
                    LGSE.ScreenManager.MenuEntry menuEndSession =
                        new LGSE.ScreenManager.MenuEntry("End Session");
                    menuEndSession.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuEndSession_Selected);
                    MenuEntries.Add(menuEndSession);
                } else {
                    LGSE.ScreenManager.MenuEntry menuLeaveSession =
                        new LGSE.ScreenManager.MenuEntry("Leave Session");
                    menuLeaveSession.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuLeaveSession_Selected);
                    MenuEntries.Add(menuLeaveSession);
                }

                // The label starts from the shared flag and changes when selected.
                menuShowGamerTags = new LGSE.ScreenManager.MenuEntry(Main.ShowGamerTags ? "Show GamerTags is on" : "Show GamerTags is off");
                menuShowGamerTags.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuShowGamerTags_Selected);
                MenuEntries.Add(menuShowGamerTags);

                // Created first but added last, so Hide is the bottom entry.
                MenuEntries.Add(menuHide);

                
            }

        }


        /// <summary>
        /// Turns off/on the menu to see other players' GamerTags.
        /// </summary>
        private void menuShowGamerTags_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            // Flip the shared flag, then make the label follow its new value.
            Main.ShowGamerTags = !Main.ShowGamerTags;
            if (Main.ShowGamerTags) menuShowGamerTags.Text = "Show GamerTags is on";
            else menuShowGamerTags.Text = "Show GamerTags is off";
        }

        /// <summary>
        /// Event handler for when the Hide menu entry is selected
        /// </summary>
        private void menuHide_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            // The flag stays set while HideScreen is open; HideScreen clears it on cancel.
            Main.isMenuActive = true;
            Main.ScreenManager.AddScreen(new HideScreen(), GameHelper.ControllingPlayer.Value);
        }

        /// <summary>
        /// Event handler for when the Leave Session menu entry is selected.
        /// </summary>
        private void menuLeaveSession_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            if (Main.Live.NetworkSession != null) {
                // Kill the session, reset the door and menu flags, then load DoorScreen.
                Main.Live.KillSession();
                Main.isDoorOpen = false;
                Main.isMenuActive = false;

                myChristmas.Screens.LoadingScreen.Load(ScreenManager, true, null,
                    new DoorScreen());
            }
        }

        /// <summary>
        /// Event handler for when the End Session menu entry is selected.
        /// </summary>
        private void menuEndSession_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            if (Main.Live.NetworkSession != null) {
                // EndGame is called only while Playing; otherwise the entry does nothing. Once the
                // session is back in the Lobby, GameplayScreen loads the lobby.
                if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing) {
                    Main.Live.NetworkSession.EndGame();
                    Main.isDoorOpen = false;
                    Main.isMenuActive = false;
                }
            }
        }

    }
}
