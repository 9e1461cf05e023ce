/*
 * Builds a two-entry caroling menu: one entry opens or closes the door, the other toggles gamer
 * tag display. Opening the door sets Main.isDoorOpen and sends a reliable DoorMessage packet from
 * each local gamer in the live network session. Closing the door, or cancelling the screen, clears
 * the door and singing flags, leaves the session, exits this screen and moves the camera target
 * and selection back to the fireplace.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using LGSE.Screens;
using LGSE.ScreenManager;

#endregion

namespace myChristmas
{
    /// <summary>
    /// The caroling screen lets the user open or close the door
    /// for visiting carolers and toggle the display of gamer tags.
    /// </summary>
    class SingingScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Entry texts start as off and open and change only when selected, so they match the state
        /// only if Main.ShowGamerTags and Main.isDoorOpen are false when the screen opens.
        /// </summary>
        MenuEntry menuShowGamertags = new MenuEntry("Show GamerTags is off");
        MenuEntry menuShutTheDoor = new MenuEntry("Open the door");
        /// <summary>
        /// Constructor.
        /// </summary>
        public SingingScreen()
            : base("Christmas Caroling")
        {
            // The door entry is added first, so it is the top item.
            MenuEntries.Add(menuShutTheDoor);
            MenuEntries.Add(menuShowGamertags);

            menuShutTheDoor.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuShutTheDoor_Selected);
            menuShowGamertags.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuShowGamertags_Selected);
        }

        void menuShowGamertags_Selected(object sender, LGSE.PlayerIndexEventArgs e)
        {
            // The label is set from the new value after the flip, keeping text and flag in step.
            Main.ShowGamerTags = !Main.ShowGamerTags;
            if (Main.ShowGamerTags)
            {
                this.menuShowGamertags.Text = "Show GamerTags is on";
            }
            else
            {
                this.menuShowGamertags.Text = "Show GamerTags is off";
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the door menu entry is selected.
        /// </summary>
        void menuShutTheDoor_Selected(object sender, LGSE.PlayerIndexEventArgs e)
        {
            if (!Main.isDoorOpen)
            {
                this.menuShutTheDoor.Text = "Close the door";
                Main.isDoorOpen = true;
                // The packet type is written into the shared writer before each send, so every
                // local gamer sends its own DoorMessage.
                foreach(Microsoft.Xna.Framework.Net.LocalNetworkGamer gamer in Main.Live.NetworkSession.LocalGamers)
                {
                    Main.Live.PacketWriter.Write((int)LGSE.NetworkHelpers.PacketType.DoorMessage);
                    gamer.SendData(Main.Live.PacketWriter, Microsoft.Xna.Framework.Net.SendDataOptions.Reliable);
                }
            }
            else
            {
                Main.isDoorOpen = false;
                Main.isSinging = false;

                Main.Live.LeaveSession();
                this.ExitScreen();
                Main.mainScene.SetTargetForCameraMovement(Feature.Fireplace);
                Main.mainScene.SetSelectedFeature();
                
            }
        }

        /// <summary>
        /// Repeats the close-door path so backing out also ends caroling, then lets the base menu
        /// finish its own cancel handling.
        /// </summary>
        protected override void OnCancel(Microsoft.Xna.Framework.PlayerIndex playerIndex)
        {
            Main.isDoorOpen = false;
            Main.isSinging = false;

            Main.Live.LeaveSession();
            this.ExitScreen();
            Main.mainScene.SetTargetForCameraMovement(Feature.Fireplace);
            Main.mainScene.SetSelectedFeature();
            base.OnCancel(playerIndex);
        }


        #endregion
    }
}
