using System;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LGSE;
using Microsoft.Xna.Framework.Net;
using myChristmas.Screens;
using Microsoft.Xna.Framework.GamerServices;

namespace myChristmas
{
    /// <summary>
    /// The LIVE selection screen lets the user search for a singing
    /// session or create a private one.
    /// </summary>
    class LiveSelectionScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LiveSelectionScreen()
            : base("LIVE")
        {
            // Create our menu entries.
            MenuEntry menuGoSinging = new MenuEntry("Search for singers");
            // Both entries share one path; the flags passed to CreateOrFindSession decide whether
            // a private session is created or an existing one searched for.
            MenuEntry menuPrivate = new MenuEntry("Create a private session");
            
            // Add entries to the menu.
            MenuEntries.Add(menuGoSinging);
            MenuEntries.Add(menuPrivate);

            // Hook up menu event handlers.
            menuGoSinging.Selected += menuGoSinging_Selected;
            menuPrivate.Selected += menuPrivate_Selected;
         
            menuPrivate.Help = Resources.PrivateLiveSession;
            menuGoSinging.Help = Resources.FindSession;
        }
        



        /// <summary>
        /// Event handler for when the private session menu entry is selected.
        /// </summary>
        void menuPrivate_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Trial users are sent to purchase and never reach the sign-in or session steps.
            if (Guide.IsTrialMode == true)
            {
                GameHelper.Purchase();
                return;
            }
            CreateOrFindSession(GameHelper.ControllingPlayer.Value ,true, false);
            // Main.House is cleared after the sign-in screen is queued but before the sign-in
            // callback reads it, so the search runs as a non-house player.
            Main.House = false;
        }

        /// <summary>
        /// Event handler for when the Go Singing menu entry is selected.
        /// </summary>
        void menuGoSinging_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode == true)
            {
                GameHelper.Purchase();
                return;
            }
            CreateOrFindSession(GameHelper.ControllingPlayer.Value, false, true);
            Main.House = false;
        }


        void CreateOrFindSession(PlayerIndex playerIndex, bool privateSession, bool search)
        {
                /* Signing in does not happen automatically. Before creating or finding
                 a LIVE session all of the local machine's profiles must first have
                 signed into LIVE.
                 */
                ProfileSignInScreen profileSignInScreen = new ProfileSignInScreen(Main.Live.NetworkSessionType);
                // The session work waits for this event, so nothing networked starts until every
                // local profile has signed in.
                profileSignInScreen.ProfileSignedIn += delegate(object sender, EventArgs e)
                {
                            try
                            {
                                NetworkBusyScreen busyScreen = null;
                                if (privateSession)
                                {
                                    // Find or create a session and navigate to the lobby.
                                    busyScreen = new NetworkBusyScreen(Main.Live.CreateSession(GameHelper.ControllingPlayer.Value , privateSession));
                                    busyScreen.OperationCompleted += busyScreen_OperationCompleted;
                                }
                                else
                                {
                                    // Main.House is passed as read when the callback runs, not
                                    // when the menu entry was chosen.
                                    busyScreen = new NetworkBusyScreen(Main.Live.FindSessionOrCreate(GameHelper.ControllingPlayer.Value, Main.House, privateSession));
                                    busyScreen.OperationCompleted += busyScreenFindSession_OperationCompleted;
                                }
                                // Exceptions thrown while starting the async create or find show
                                // an error screen instead of escaping the sign-in event.
                                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
                            }
                            catch (Exception exp)
                            {
                                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exp);
                                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
                            }
                        };

                ScreenManager.AddScreen(profileSignInScreen, playerIndex);
            }
        
        void busyScreenFindSession_OperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // The found collection is kept on Main.Live; it is disposed before a fallback
                // create, and the previous search's when this one replaces it.
                if (Main.Live.AvailableSessions != null) { Main.Live.AvailableSessions.Dispose(); }
                Main.Live.AvailableSessions = NetworkSession.EndFind(e.AsyncResult);

                // A non-house player with no sessions found hosts one instead; a house player only
                // records a message and joins nothing.
                if (Main.Live.AvailableSessions.Count == 0)
                {
                    // There were no sessions available, create one...
                    if (!Main.House)
                    {
                        Main.Live.DebugNetworkMessage = "No session found, attempting to create a session";
                        Main.Live.AvailableSessions.Dispose();
                        NetworkBusyScreen busyScreenCreateSession = new NetworkBusyScreen(Main.Live.CreateSession(GameHelper.ControllingPlayer.Value, false));
                        busyScreenCreateSession.OperationCompleted += busyScreen_OperationCompleted;
                        ScreenManager.AddScreen(busyScreenCreateSession, ControllingPlayer);
                    }
                    else
                    {
                        // Try again later
                        Main.Live.DebugNetworkMessage = "No session found... will try again later";
                    }
                }
                else
                {
                    Main.Live.DebugNetworkMessage = "Joining session";

                    bool found = false;

                    foreach (AvailableNetworkSession availableSession in Main.Live.AvailableSessions)
                    {
                        try
                        {
                            Main.Live.DebugNetworkMessage = "Joining session - " + availableSession.HostGamertag;
                            // Requires room for two more gamers: with MaxGamers 6, only sessions
                            // holding 0 to 4 gamers are tried.
                            if (availableSession.CurrentGamerCount < Main.Live.MaxGamers - 1)
                            {
                                // Only the first session with room is joined; the loop stops after
                                // queuing one join.
                                NetworkBusyScreen busyScreenJoinSession = new NetworkBusyScreen(NetworkSession.BeginJoin(availableSession, null, null));
                                busyScreenJoinSession.OperationCompleted += busyScreenJoinSession_OperationCompleted;
                                ScreenManager.AddScreen(busyScreenJoinSession, ControllingPlayer);
                                found = true;
                                break;
                            }
                        }
                        catch (Exception joinException)
                        {
                            // A session that throws while being examined is skipped and the next
                            // one is tried.
                            System.Diagnostics.Trace.WriteLine("Error " + joinException);
                        }
                    }

                    // Join or create a session and go to the lobby screen.
                    if (found == false)
                    {
                        if (!Main.House)
                        {
                            Main.Live.DebugNetworkMessage = "No session found, attempting to create a session";
                            Main.Live.AvailableSessions.Dispose();
                            NetworkBusyScreen busyScreenCreateSession = new NetworkBusyScreen(Main.Live.CreateSession(GameHelper.ControllingPlayer.Value, false));
                            busyScreenCreateSession.OperationCompleted += busyScreen_OperationCompleted;
                            ScreenManager.AddScreen(busyScreenCreateSession, ControllingPlayer);
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("Error: House should");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure in finishing the search shows an error screen over this menu.
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void busyScreenJoinSession_OperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            // The lobby opens only when the join left a session in place.
            Main.Live.JoinOperationCompleted(sender, e);

            // Only if the session creation succeeded...
            if (Main.Live.NetworkSession != null)
            {
                // Navigate to the lobby screen.
                ScreenManager.AddScreen(new LobbyScreen(), GameHelper.ControllingPlayer.Value);
            }
        }


        void busyScreen_OperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            // The lobby opens only when creation left a session in place.
            Main.Live.CreateSessionComplete(sender, e);

            // Only if the session creation succeeded...
            if (Main.Live.NetworkSession != null)
            {
                // Navigate to the lobby screen.
                ScreenManager.AddScreen(new LobbyScreen(), GameHelper.ControllingPlayer.Value);
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Main.isMenuActive = false;
            // Backing out restores the house role, so the console acts as the house again.
            Main.House = true;
            base.OnCancel(playerIndex);
        }




        #endregion
    }
}
