using System;
using System.Linq;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LGSE;
using Microsoft.Xna.Framework.GamerServices;

namespace myChristmas
{
    /// <summary>
    /// The door screen is shown when the house answers the door, and lets
    /// the user go caroling, toggle do not disturb, send a message or
    /// return to the dashboard.
    /// </summary>
    class DoorScreen : MenuScreen
    {
        #region Fields

        MenuEntry menuDoNotDisturb = new MenuEntry("Do not disturb is off");

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public DoorScreen()
            : base("Door")
        {
            // Create our menu entries.
            MenuEntry menuGoSinging = new MenuEntry("Go Christmas caroling");
            MenuEntry menuBack = new MenuEntry("Return to the dashboard");
            MenuEntry menuSendMessage = new MenuEntry("Send Christmas Message");
            
            // Add entries to the menu.
            MenuEntries.Add(menuGoSinging);
            MenuEntries.Add(menuDoNotDisturb);
            MenuEntries.Add(menuSendMessage);
            MenuEntries.Add(menuBack);
            
            // Hook up menu event handlers.
            menuBack.Selected += menuExit_Selected;
            menuGoSinging.Selected += menuGoSinging_Selected;
            menuDoNotDisturb.Selected +=menuDoNotDisturb_Selected;
            menuSendMessage.Selected += new EventHandler<PlayerIndexEventArgs>(menuSendMessage_Selected);

            // Trial mode changes only the help text; the toggle itself still works.
            if (Guide.IsTrialMode == true)
            {
                menuDoNotDisturb.Help = Resources.DoNoteDisturbPurchase;
            }
            else
            {
                menuDoNotDisturb.Help = Resources.DoNoteDisturb;
            }
            UpdateText();
        }


        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Event handler for when the Send Message menu entry is selected.
        /// </summary>
        void menuSendMessage_Selected(object sender, PlayerIndexEventArgs e)
        {
            // if the user is not already using the guide...
            try
            {
                if (!Guide.IsVisible)
                {
                    // Indexed by the controlling player; a slot with no signed-in profile gives
                    // null and falls to the last warning.
                    SignedInGamer signedInGamer = SignedInGamer.SignedInGamers[GameHelper.ControllingPlayer.Value];

                    // if there is at least one gamer signed in to the device...
                    if (signedInGamer != null)
                    {
                        // if the gamer is not a guest...
                        if (!signedInGamer.IsGuest)
                        {
                            // if the gamer is signed in to LIVE...
                            if (signedInGamer.IsSignedInToLive)
                            {
                                // display the ShowComposeMessage guide
                                Guide.ShowComposeMessage(GameHelper.ControllingPlayer.Value, "Wishing you a Merry Christmas and a Happy New Year, grab the myChristmas game from the Indie Games section under Game Marketplace and lets go Christmas Caroling together!", signedInGamer.GetFriends());
                            }
                            else
                            {
                                // warn that only signed in gamers can send messages
                                Guide.BeginShowMessageBox("Warning", "Only Signed-in Gamers can send messages", new string[] { "Ok" }, 0, MessageBoxIcon.Alert, new AsyncCallback(this.reselectPromptCallback), null);
                            }
                        }
                        else
                        {
                            // warn that the gamer does not support sending messages
                            Guide.BeginShowMessageBox("Warning", "Sorry, but Signed-in Gamer does not support sending messages", new string[] { "Ok" }, 0, MessageBoxIcon.Alert, new AsyncCallback(this.reselectPromptCallback), null);
                        }
                    }
                    else
                    {
                        // warn that a gamer is required
                        Guide.BeginShowMessageBox("Warning", "Sorry, but a Signed-in Gamer is required to send messages", new string[] { "Ok" }, 0, MessageBoxIcon.Alert, new AsyncCallback(this.reselectPromptCallback), null);
                    }
                    
                }
            }
            catch (Exception exception)
            {
                // Guide calls can throw, for example when the guide is busy; the failure is only
                // logged and the menu stays usable.
                System.Diagnostics.Trace.WriteLine("Warning : " + exception);
            }
        }

        /// <summary>
        /// The message boxes only inform the user, so their result is not read.
        /// </summary>
        void reselectPromptCallback(IAsyncResult iar)
        {
        }

        #endregion

        #region Handle Input
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Closes every screen, this one included, so no lobby or session menu remains once the
            // door closes.
            foreach (GameScreen s in Main.ScreenManager.GetScreens())
            {
                s.ExitScreen();
            }
            Main.isMenuActive = false;
            Main.House = true;
            // Resets the door text so it plays again the next time the door opens.
            Main.mainScene.menuDoorText.Reset();
            base.OnCancel(playerIndex);
        }


        /// <summary>
        /// Event handler for when the Do Not Disturb menu entry is selected.
        /// </summary>
        void menuDoNotDisturb_Selected(object sender, PlayerIndexEventArgs e)
        {
            // An active session is ended before the setting flips, whichever way it flips.
            if (Main.Live.NetworkSession != null)
            {
                Main.Live.KillSession();
            }
            Settings.DoNotDisturb = !Settings.DoNotDisturb;
            UpdateText();
        }

        private void UpdateText()
        {
            if (Settings.DoNotDisturb)
            {
                menuDoNotDisturb.Text = "Do not disturb is on";
            }
            else
            {
                menuDoNotDisturb.Text = "Do not disturb is off";
            }
        }

        /// <summary>
        /// Event handler for when the Go Singing menu entry is selected.
        /// </summary>
        void menuGoSinging_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Ignores selection until the menu has faded in past alpha 40, so a press carried over
            // from opening the door does not go straight to caroling.
            if (this.TransitionAlpha > 40)
            {
                Main.isMenuActive = true;
                Main.ScreenManager.AddScreen(new LiveSelectionScreen(), GameHelper.ControllingPlayer.Value);
            }
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        void menuExit_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Only sets a flag; the exit itself happens wherever readyToExit is checked.
            Main.readyToExit = true;
        }
        #endregion
    }
}
